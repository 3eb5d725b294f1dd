// Written for part 002: the typed DataSet qryOrganizationsDs is missing from the code base. Its table qryOrganizations (database table
// qryOrganizations) with the columns and members that its callers use, and its TableAdapter (CalneLio/QlmTypedData.cs).
using System.Data;

namespace CalneLio
{
    public partial class qryOrganizationsDs : DataSet
    {
        public qryOrganizationsDs()
        {
            DataSetName = "qryOrganizationsDs";
            Tables.Add(qryOrganizations = new qryOrganizationsDataTable());
        }

        public qryOrganizationsDataTable qryOrganizations { get; }

        public partial class qryOrganizationsDataTable : QlmDataTable<qryOrganizationsRow>
        {
            public qryOrganizationsDataTable() : base("qryOrganizations", "OrganizationID:long,OrganizationName,PrimaryContactID:int,SecondaryContactID:int,PrimaryContact,SecondaryContact,UserGroupID,Domains,Notes,AllowOrganizationUsersToAcquireLicenses:bool") { }
        }

        public partial class qryOrganizationsRow : QlmDataRow
        {
            public qryOrganizationsRow(DataRowBuilder builder) : base(builder) { }
            public long OrganizationID { get => Get<long>("OrganizationID"); set => Set("OrganizationID", value); }
            public string OrganizationName { get => Get<string>("OrganizationName"); set => Set("OrganizationName", value); }
            public string PrimaryContact { get => Get<string>("PrimaryContact"); set => Set("PrimaryContact", value); }
            public bool IsPrimaryContactNull() => IsNull("PrimaryContact");
            public string SecondaryContact { get => Get<string>("SecondaryContact"); set => Set("SecondaryContact", value); }
            public bool IsSecondaryContactNull() => IsNull("SecondaryContact");
            public string UserGroupID { get => Get<string>("UserGroupID"); set => Set("UserGroupID", value); }
            public bool IsUserGroupIDNull() => IsNull("UserGroupID");
            public string Domains { get => Get<string>("Domains"); set => Set("Domains", value); }
            public bool IsDomainsNull() => IsNull("Domains");
            public string Notes { get => Get<string>("Notes"); set => Set("Notes", value); }
            public bool IsNotesNull() => IsNull("Notes");
            public bool AllowOrganizationUsersToAcquireLicenses { get => Get<bool>("AllowOrganizationUsersToAcquireLicenses"); set => Set("AllowOrganizationUsersToAcquireLicenses", value); }
            public bool IsAllowOrganizationUsersToAcquireLicensesNull() => IsNull("AllowOrganizationUsersToAcquireLicenses");
        }
    }
}

namespace CalneLio.qryOrganizationsDsTableAdapters
{
    public partial class qryOrganizationsTableAdapter : QlmTableAdapter
    {
        public qryOrganizationsTableAdapter() : base("qryOrganizations", "OrganizationID", false) { }
        public virtual qryOrganizationsDs.qryOrganizationsDataTable FindOrganizationByID(int OrganizationID) => GetWith<qryOrganizationsDs.qryOrganizationsDataTable>("WHERE OrganizationID = ?", OrganizationID);
        public virtual qryOrganizationsDs.qryOrganizationsDataTable GetOrganizationsSortedByName() => GetWith<qryOrganizationsDs.qryOrganizationsDataTable>("ORDER BY OrganizationName");
    }
}
