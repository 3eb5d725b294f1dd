/*
 * Plain data record for one customer, with settable properties and no behavior; the System import
 * serves the DateTime properties, and with nullable annotations off any string may be null.
 */
using System;

#nullable disable

namespace QLMPortal.API.Models
{
    public class Customers
    {
        /// <summary>
        /// ID and CustomerID are two separate int properties; nothing in this class keeps them
        /// equal.
        /// </summary>
        public int ID { get; set; }
        public string FullName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Fax { get; set; }
        public string Mobile { get; set; }
        public string Company { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string IPAddress { get; set; }
        public string Zip { get; set; }
        public string City { get; set; }
        /// <summary>
        /// Nullable bools and DateTimes here stay null when no value was set, which differs from
        /// false or a default date.
        /// </summary>
        public bool? IncludeInMailList { get; set; }
        public string Notes { get; set; }
        public int CustomerID { get; set; }
        public string CreatedByAffiliate { get; set; }
        public bool? PrivacyConsent { get; set; }
        public DateTime? PrivacyConsentLastUpdate { get; set; }
        /// <summary>
        /// Nullable, so a customer record can exist without any organization.
        /// </summary>
        public int? OrganizationID { get; set; }
        public DateTime? CreationDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public string LoginName { get; set; }
        public string UserData1 { get; set; }
        public string ExternalID { get; set; }
    }
}
