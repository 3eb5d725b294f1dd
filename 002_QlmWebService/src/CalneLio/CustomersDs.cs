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
        private CustomersDs.CustomersDataTable Get(string where, params object[] args) => GetWith<CustomersDs.CustomersDataTable>(where, args);
        private int? Count(string sql, params object[] args) => System.Convert.ToInt32(Scalar(sql, args));
        private const string NewCustomerColumns = "FullName,Email,Phone,Fax,Mobile,Company,Address1,Address2,State,Country,IPAddress,Zip,City,IncludeInMailList,Notes,CustomerID,CreatedByAffiliate,PrivacyConsent,PrivacyConsentLastUpdate";
        public virtual int AddNewCustomer(string FullName, string Email, string Phone, string Fax, string Mobile, string Company, string Address1, string Address2, string State, string Country, string IPAddress, string Zip, string City, bool IncludeInMailList, string Notes, int CustomerID, string CreatedByAffiliate, bool PrivacyConsent, System.DateTime PrivacyConsentLastUpdate, System.DateTime CreationDate, string LoginName, string UserData1, string ExternalID, string EmailDistributionList) =>
            InsertValues(NewCustomerColumns + ",CreationDate,LoginName,UserData1,ExternalID,EmailDistributionList", FullName, Email, Phone, Fax, Mobile, Company, Address1, Address2, State, Country, IPAddress, Zip, City, IncludeInMailList, Notes, CustomerID, CreatedByAffiliate, PrivacyConsent, PrivacyConsentLastUpdate, CreationDate, LoginName, UserData1, ExternalID, EmailDistributionList);
        public virtual int AddNewCustomerWithOrg(string FullName, string Email, string Phone, string Fax, string Mobile, string Company, string Address1, string Address2, string State, string Country, string IPAddress, string Zip, string City, bool IncludeInMailList, string Notes, int CustomerID, string CreatedByAffiliate, bool PrivacyConsent, System.DateTime PrivacyConsentLastUpdate, int OrganizationID, System.DateTime CreationDate, string LoginName, string UserData1, string ExternalID, string EmailDistributionList) =>
            InsertValues(NewCustomerColumns + ",OrganizationID,CreationDate,LoginName,UserData1,ExternalID,EmailDistributionList", FullName, Email, Phone, Fax, Mobile, Company, Address1, Address2, State, Country, IPAddress, Zip, City, IncludeInMailList, Notes, CustomerID, CreatedByAffiliate, PrivacyConsent, PrivacyConsentLastUpdate, OrganizationID, CreationDate, LoginName, UserData1, ExternalID, EmailDistributionList);
        public virtual int ClearOrganization(int OrganizationID) => Execute("UPDATE Customers SET OrganizationID = NULL WHERE OrganizationID = ?", OrganizationID);
        public virtual int DeleteCustomer(string Email) => Execute("DELETE FROM Customers WHERE Email = ?", Email);
        public virtual int DeleteCustomerByID(int ID) => Execute("DELETE FROM Customers WHERE ID = ?", ID);
        public virtual int DeleteNoneCustomers() => Execute("DELETE FROM Customers WHERE FullName = 'None' AND ID <> (SELECT MIN(ID) FROM (SELECT ID FROM Customers WHERE FullName = 'None') n)");
        public virtual CustomersDs.CustomersDataTable GetCustomerByID(int CustomerID) => Get("WHERE CustomerID = ?", CustomerID);
        public virtual CustomersDs.CustomersDataTable GetCustomerInfo(string Email) => Get("WHERE Email = ?", Email);
        public virtual int? GetFastCountSQL() => Count("SELECT COUNT(*) FROM Customers");
        public virtual CustomersDs.CustomersDataTable GetLastCustomerID() => Get("ORDER BY CustomerID DESC LIMIT 1");
        public virtual CustomersDs.CustomersDataTable GetNoneCustomerID() => Get("WHERE FullName = 'None' ORDER BY ID LIMIT 1");
        public virtual int? GetNumberOfNoneCustomer() => Count("SELECT COUNT(*) FROM Customers WHERE FullName = 'None'");
        public virtual int? GetNumberOfNoneCustomersByName() => GetNumberOfNoneCustomer();
        public virtual int? GetTotalCustomers() => Count("SELECT COUNT(*) FROM Customers");
        public virtual int? GetTotalCustomersForUserGroup(string CreatedByAffiliate) => Count("SELECT COUNT(*) FROM Customers WHERE CreatedByAffiliate = ?", CreatedByAffiliate);
        public virtual int InsertNoneCustomer() => Execute("INSERT INTO Customers (FullName, Email, CustomerID, CreationDate) VALUES ('None', '', 0, NOW())");
        public virtual int UpdateOrganizationByDomain(int OrganizationID, string Domain) => Execute("UPDATE Customers SET OrganizationID = ? WHERE Email LIKE ?", OrganizationID, Domain);
        public virtual int UpdateOrganizationByEmail(int? OrganizationID, string Email) => Execute("UPDATE Customers SET OrganizationID = ? WHERE Email = ?", OrganizationID, Email);
        public virtual int UpdatePrivacyConsent(bool PrivacyConsent, System.DateTime PrivacyConsentLastUpdate, string Email) => Execute("UPDATE Customers SET PrivacyConsent = ?, PrivacyConsentLastUpdate = ? WHERE Email = ?", PrivacyConsent, PrivacyConsentLastUpdate, Email);
    }
}
