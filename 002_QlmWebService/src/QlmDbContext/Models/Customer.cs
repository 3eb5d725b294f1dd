/*
 * Holds one customer's contact, address and account details as independent get/set properties over
 * private fields, with no validation or formatting in any accessor. Value-type members such as Id
 * and CustomerId default to 0 when unset, and strings default to null. The nullable flags and
 * dates keep null as a state separate from false or a real date.
 */
using System;

namespace QlmDbContext.Models
{

    public class Customer
    {

        /// <summary>
        /// Id and CustomerId are separate int fields; nothing in this class copies one into the
        /// other, so each must be set on its own.
        /// </summary>
        int id;
        public int Id
        {
            get { return id; }
            set { id = value; }
        }


        string fullName;
        public string FullName
        {
            get { return fullName; }
            set { fullName = value; }
        }


        string email;
        public string Email
        {
            get { return email; }
            set { email = value; }
        }


        string phone;
        public string Phone
        {
            get { return phone; }
            set { phone = value; }
        }


        string fax;
        public string Fax
        {
            get { return fax; }
            set { fax = value; }
        }


        string mobile;
        public string Mobile
        {
            get { return mobile; }
            set { mobile = value; }
        }


        string company;
        public string Company
        {
            get { return company; }
            set { company = value; }
        }


        string address1;
        public string Address1
        {
            get { return address1; }
            set { address1 = value; }
        }


        string address2;
        public string Address2
        {
            get { return address2; }
            set { address2 = value; }
        }


        string state;
        public string State
        {
            get { return state; }
            set { state = value; }
        }


        string country;
        public string Country
        {
            get { return country; }
            set { country = value; }
        }


        /// <summary>
        /// Plain string, so no address format is checked when it is assigned.
        /// </summary>
        string ipaddress;
        public string Ipaddress
        {
            get { return ipaddress; }
            set { ipaddress = value; }
        }


        string zip;
        public string Zip
        {
            get { return zip; }
            set { zip = value; }
        }


        string city;
        public string City
        {
            get { return city; }
            set { city = value; }
        }


        /// <summary>
        /// A bool? with three states. A test such as IncludeInMailList == true treats null the same
        /// as false, while IncludeInMailList != false treats null as true.
        /// </summary>
        bool? includeInMailList;
        public bool? IncludeInMailList
        {
            get { return includeInMailList; }
            set { includeInMailList = value; }
        }


        string notes;
        public string Notes
        {
            get { return notes; }
            set { notes = value; }
        }


        int customerId;
        public int CustomerId
        {
            get { return customerId; }
            set { customerId = value; }
        }


        string createdByAffiliate;
        public string CreatedByAffiliate
        {
            get { return createdByAffiliate; }
            set { createdByAffiliate = value; }
        }


        /// <summary>
        /// Nothing here updates PrivacyConsentLastUpdate when this value changes; the two are set
        /// independently.
        /// </summary>
        bool? privacyConsent;
        public bool? PrivacyConsent
        {
            get { return privacyConsent; }
            set { privacyConsent = value; }
        }


        DateTime? privacyConsentLastUpdate;
        public DateTime? PrivacyConsentLastUpdate
        {
            get { return privacyConsentLastUpdate; }
            set { privacyConsentLastUpdate = value; }
        }


        /// <summary>
        /// Declared int?, whereas CustomerOrganization.OrganizationId is a long, so assigning one
        /// to the other needs an explicit cast. In an unchecked context that cast silently wraps
        /// for values above int.MaxValue (2,147,483,647).
        /// </summary>
        int? organizationId;
        public int? OrganizationId
        {
            get { return organizationId; }
            set { organizationId = value; }
        }


        /// <summary>
        /// CreationDate and ModifiedDate are nullable, so a record with neither set reads null for
        /// both rather than DateTime.MinValue.
        /// </summary>
        DateTime? creationDate;
        public DateTime? CreationDate
        {
            get { return creationDate; }
            set { creationDate = value; }
        }


        DateTime? modifiedDate;
        public DateTime? ModifiedDate
        {
            get { return modifiedDate; }
            set { modifiedDate = value; }
        }


        string loginName;
        public string LoginName
        {
            get { return loginName; }
            set { loginName = value; }
        }


        string userData1;
        public string UserData1
        {
            get { return userData1; }
            set { userData1 = value; }
        }


        string externalId;
        public string ExternalId
        {
            get { return externalId; }
            set { externalId = value; }
        }


        /// <summary>
        /// Held as one string; any list structure inside it is up to the code that reads and writes
        /// it.
        /// </summary>
        string emailDistributionList;
        public string EmailDistributionList
        {
            get { return emailDistributionList; }
            set { emailDistributionList = value; }
        }


    }

}
