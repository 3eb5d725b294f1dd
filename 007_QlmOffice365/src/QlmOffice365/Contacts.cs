namespace QlmOffice365
{
    using System.Collections.Generic;

    ///<summary>
    /// The Office 365 (Microsoft Graph) contacts as JSON: a page of contacts in "value". The member
    /// names are the JSON names.
    ///</summary>
    public class Contacts
    {
        public List<Value> value { get; set; }
    }

    ///<summary>
    /// One Office 365 contact.
    ///</summary>
    public class Value
    {
        public string id { get; set; }
        public string givenName { get; set; }
        public List<EmailAddress> emailAddresses { get; set; }
        public List<string> businessPhones { get; set; }
        public string mobilePhone { get; set; }
        public string companyName { get; set; }
        public BusinessAddress businessAddress { get; set; }
        public HomeAddress homeAddress { get; set; }
        public string personalNotes { get; set; }
    }

    public class EmailAddress
    {
        public string address { get; set; }
        public string name { get; set; }
    }

    public class BusinessAddress
    {
        public string street { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string postalCode { get; set; }
        public string countryOrRegion { get; set; }
    }

    public class HomeAddress
    {
        public string street { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string postalCode { get; set; }
        public string countryOrRegion { get; set; }
    }
}
