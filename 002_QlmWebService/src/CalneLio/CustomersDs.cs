// Written for part 002: the typed DataSet CustomersDs is missing from the code base. Its table Customers (database table
// Customers) with the columns and members that its callers use, and its TableAdapter (CalneLio/QlmTypedData.cs).
using System.Data;

namespace CalneLio
{
    public partial class CustomersDs : DataSet
    {
        public CustomersDs()
        {
            DataSetName = "CustomersDs";
            Tables.Add(Customers = new CustomersDataTable());
        }

        public CustomersDataTable Customers { get; }

        public partial class CustomersDataTable : QlmDataTable<CustomersRow>
        {
            public CustomersDataTable() : base("Customers", "ID:int,FullName,Email,Phone,Fax,Mobile,Company,Address1,Address2,State,Country,IPAddress,Zip,City,IncludeInMailList:bool,Notes,CustomerID:int,CreatedByAffiliate,PrivacyConsent:bool,PrivacyConsentLastUpdate:date,OrganizationID:int,CreationDate:date,ModifiedDate:date,LoginName,UserData1,ExternalID,EmailDistributionList") { }
        }

        public partial class CustomersRow : QlmDataRow
        {
            public CustomersRow(DataRowBuilder builder) : base(builder) { }
            public int ID { get => Get<int>("ID"); set => Set("ID", value); }
            public string FullName { get => Get<string>("FullName"); set => Set("FullName", value); }
            public bool IsFullNameNull() => IsNull("FullName");
            public string Email { get => Get<string>("Email"); set => Set("Email", value); }
            public string Phone { get => Get<string>("Phone"); set => Set("Phone", value); }
            public bool IsPhoneNull() => IsNull("Phone");
            public string Fax { get => Get<string>("Fax"); set => Set("Fax", value); }
            public bool IsFaxNull() => IsNull("Fax");
            public string Mobile { get => Get<string>("Mobile"); set => Set("Mobile", value); }
            public bool IsMobileNull() => IsNull("Mobile");
            public string Company { get => Get<string>("Company"); set => Set("Company", value); }
            public bool IsCompanyNull() => IsNull("Company");
            public string Address1 { get => Get<string>("Address1"); set => Set("Address1", value); }
            public bool IsAddress1Null() => IsNull("Address1");
            public string Address2 { get => Get<string>("Address2"); set => Set("Address2", value); }
            public bool IsAddress2Null() => IsNull("Address2");
            public string State { get => Get<string>("State"); set => Set("State", value); }
            public bool IsStateNull() => IsNull("State");
            public string Country { get => Get<string>("Country"); set => Set("Country", value); }
            public bool IsCountryNull() => IsNull("Country");
            public string IPAddress { get => Get<string>("IPAddress"); set => Set("IPAddress", value); }
            public bool IsIPAddressNull() => IsNull("IPAddress");
            public string Zip { get => Get<string>("Zip"); set => Set("Zip", value); }
            public bool IsZipNull() => IsNull("Zip");
            public string City { get => Get<string>("City"); set => Set("City", value); }
            public bool IsCityNull() => IsNull("City");
            public bool IncludeInMailList { get => Get<bool>("IncludeInMailList"); set => Set("IncludeInMailList", value); }
            public bool IsIncludeInMailListNull() => IsNull("IncludeInMailList");
            public string Notes { get => Get<string>("Notes"); set => Set("Notes", value); }
            public bool IsNotesNull() => IsNull("Notes");
            public int CustomerID { get => Get<int>("CustomerID"); set => Set("CustomerID", value); }
            public string CreatedByAffiliate { get => Get<string>("CreatedByAffiliate"); set => Set("CreatedByAffiliate", value); }
            public bool IsCreatedByAffiliateNull() => IsNull("CreatedByAffiliate");
            public bool PrivacyConsent { get => Get<bool>("PrivacyConsent"); set => Set("PrivacyConsent", value); }
            public bool IsPrivacyConsentNull() => IsNull("PrivacyConsent");
            public int OrganizationID { get => Get<int>("OrganizationID"); set => Set("OrganizationID", value); }
            public bool IsOrganizationIDNull() => IsNull("OrganizationID");
        }
    }
}

namespace CalneLio.CustomersDsTableAdapters
{
    public partial class CustomersTableAdapter : QlmTableAdapter
    {
        public CustomersTableAdapter() : base("Customers", "ID") { }
    }
}
