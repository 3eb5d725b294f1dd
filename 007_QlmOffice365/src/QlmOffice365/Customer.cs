namespace QlmOffice365
{
    ///<summary>
    /// A customer of the licence server as it is copied to and from Office 365. AutoMapper fills it
    /// from QlmCustomerInfo by property name; Office365Id is the id of the matching Office 365 contact.
    ///</summary>
    public class Customer
    {
        public string FullName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Fax { get; set; }
        public string Mobile { get; set; }
        public string Company { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Country { get; set; }
        public string Notes { get; set; }
        public string Office365Id { get; set; }
    }
}
