// Written for part 002: the typed DataSet OrganizationsDS is missing from the code base. Its table Organizations (database table
// CustomerOrganizations) with the columns and members that its callers use, and its TableAdapter (CalneLio/QlmTypedData.cs).
using System.Data;

namespace CalneLio
{
    public partial class OrganizationsDS : DataSet
    {
        public OrganizationsDS()
        {
            DataSetName = "OrganizationsDS";
            Tables.Add(Organizations = new OrganizationsDataTable());
        }

        public OrganizationsDataTable Organizations { get; }

        public partial class OrganizationsDataTable : QlmDataTable<OrganizationsRow>
        {
            public OrganizationsDataTable() : base("Organizations", "OrganizationID:long,OrganizationName,PrimaryContactID:int,SecondaryContactID:int,UserGroupID,Notes,Domains,AllowOrganizationUsersToAcquireLicenses:bool") { }
        }

        public partial class OrganizationsRow : QlmDataRow
        {
            public OrganizationsRow(DataRowBuilder builder) : base(builder) { }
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
        }
    }
}

namespace CalneLio.OrganizationsDSTableAdapters
{
    public partial class OrganizationsTableAdapter : QlmTableAdapter
    {
        public OrganizationsTableAdapter() : base("CustomerOrganizations", "OrganizationID", false) { }
        public virtual OrganizationsDS.OrganizationsDataTable GetData() => GetWith<OrganizationsDS.OrganizationsDataTable>("");
    }
}
