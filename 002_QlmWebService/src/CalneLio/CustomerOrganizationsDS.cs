// Written for part 002: the typed DataSet CustomerOrganizationsDS is missing from the code base. Its table CustomerOrganizations (database table
// CustomerOrganizations) with the columns and members that its callers use, and its TableAdapter (CalneLio/QlmTypedData.cs).
using System.Data;

namespace CalneLio
{
    public partial class CustomerOrganizationsDS : DataSet
    {
        public CustomerOrganizationsDS()
        {
            DataSetName = "CustomerOrganizationsDS";
            Tables.Add(CustomerOrganizations = new CustomerOrganizationsDataTable());
        }

        public CustomerOrganizationsDataTable CustomerOrganizations { get; }

        public partial class CustomerOrganizationsDataTable : QlmDataTable<CustomerOrganizationsRow>
        {
            public CustomerOrganizationsDataTable() : base("CustomerOrganizations", "OrganizationID:long,OrganizationName,PrimaryContactID:int,SecondaryContactID:int,UserGroupID,Notes,Domains,AllowOrganizationUsersToAcquireLicenses:bool") { }
        }

        public partial class CustomerOrganizationsRow : QlmDataRow
        {
            public CustomerOrganizationsRow(DataRowBuilder builder) : base(builder) { }
            public long OrganizationID { get => Get<long>("OrganizationID"); set => Set("OrganizationID", value); }
            public string OrganizationName { get => Get<string>("OrganizationName"); set => Set("OrganizationName", value); }
            public int PrimaryContactID { get => Get<int>("PrimaryContactID"); set => Set("PrimaryContactID", value); }
            public bool IsPrimaryContactIDNull() => IsNull("PrimaryContactID");
            public int SecondaryContactID { get => Get<int>("SecondaryContactID"); set => Set("SecondaryContactID", value); }
            public bool IsSecondaryContactIDNull() => IsNull("SecondaryContactID");
            public string UserGroupID { get => Get<string>("UserGroupID"); set => Set("UserGroupID", value); }
            public bool IsUserGroupIDNull() => IsNull("UserGroupID");
            public string Notes { get => Get<string>("Notes"); set => Set("Notes", value); }
            public bool IsNotesNull() => IsNull("Notes");
            public string Domains { get => Get<string>("Domains"); set => Set("Domains", value); }
            public bool IsDomainsNull() => IsNull("Domains");
            public bool AllowOrganizationUsersToAcquireLicenses { get => Get<bool>("AllowOrganizationUsersToAcquireLicenses"); set => Set("AllowOrganizationUsersToAcquireLicenses", value); }
            public bool IsAllowOrganizationUsersToAcquireLicensesNull() => IsNull("AllowOrganizationUsersToAcquireLicenses");
        }
    }
}

namespace CalneLio.CustomerOrganizationsDSTableAdapters
{
    public partial class CustomerOrganizationsTableAdapter : QlmTableAdapter
    {
        public CustomerOrganizationsTableAdapter() : base("CustomerOrganizations", "OrganizationID", false) { }
        private CustomerOrganizationsDS.CustomerOrganizationsDataTable Get(string where, params object[] args) => GetWith<CustomerOrganizationsDS.CustomerOrganizationsDataTable>(where, args);
        public virtual CustomerOrganizationsDS.CustomerOrganizationsDataTable GetData() => Get("");
        public virtual int AddOrganization(int OrganizationID, string OrganizationName, int PrimaryContactID, int SecondaryContactID, string UserGroupID, string Notes, string Domains, bool AllowOrganizationUsersToAcquireLicenses) =>
            InsertValues("OrganizationID,OrganizationName,PrimaryContactID,SecondaryContactID,UserGroupID,Notes,Domains,AllowOrganizationUsersToAcquireLicenses", OrganizationID, OrganizationName, PrimaryContactID, SecondaryContactID, UserGroupID, Notes, Domains, AllowOrganizationUsersToAcquireLicenses);
        public virtual int Insert(long OrganizationID, string OrganizationName, int? PrimaryContactID, int? SecondaryContactID, long? UserGroupID, string Notes, string Domains, bool AllowOrganizationUsersToAcquireLicenses) =>
            InsertValues("OrganizationID,OrganizationName,PrimaryContactID,SecondaryContactID,UserGroupID,Notes,Domains,AllowOrganizationUsersToAcquireLicenses", OrganizationID, OrganizationName, PrimaryContactID, SecondaryContactID, UserGroupID, Notes, Domains, AllowOrganizationUsersToAcquireLicenses);
        public virtual int? CountNoneRecord() => System.Convert.ToInt32(Scalar("SELECT COUNT(*) FROM CustomerOrganizations WHERE OrganizationID = 0"));
        public virtual int DeleteAll() => Execute("DELETE FROM CustomerOrganizations");
        public virtual long DeleteOrganization(int OrganizationID) => Execute("DELETE FROM CustomerOrganizations WHERE OrganizationID = ?", OrganizationID);
        public virtual CustomerOrganizationsDS.CustomerOrganizationsDataTable FindOrganizationByID(int OrganizationID) => Get("WHERE OrganizationID = ?", OrganizationID);
        public virtual CustomerOrganizationsDS.CustomerOrganizationsDataTable FindOrganizationByName(string OrganizationName) => Get("WHERE OrganizationName = ?", OrganizationName);
        public virtual object GetLastOrganizationID() => Scalar("SELECT MAX(OrganizationID) FROM CustomerOrganizations");
        public virtual int? OrganizationExists(int OrganizationID) => System.Convert.ToInt32(Scalar("SELECT COUNT(*) FROM CustomerOrganizations WHERE OrganizationID = ?", OrganizationID));
        public virtual int UpdateOrganization(string OrganizationName, int PrimaryContactID, int SecondaryContactID, string UserGroupID, string Notes, string Domains, bool AllowOrganizationUsersToAcquireLicenses, int OrganizationID) =>
            Execute("UPDATE CustomerOrganizations SET OrganizationName = ?, PrimaryContactID = ?, SecondaryContactID = ?, UserGroupID = ?, Notes = ?, Domains = ?, AllowOrganizationUsersToAcquireLicenses = ? WHERE OrganizationID = ?", OrganizationName, PrimaryContactID, SecondaryContactID, UserGroupID, Notes, Domains, AllowOrganizationUsersToAcquireLicenses, OrganizationID);
        public virtual int UpdateOrganizationContacts(int PrimaryContactID, int SecondaryContactID, int OrganizationID) =>
            Execute("UPDATE CustomerOrganizations SET PrimaryContactID = ?, SecondaryContactID = ? WHERE OrganizationID = ?", PrimaryContactID, SecondaryContactID, OrganizationID);
    }
}
