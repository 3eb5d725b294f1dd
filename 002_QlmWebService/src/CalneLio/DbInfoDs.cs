// Written for part 002: the typed DataSet DbInfoDs is missing from the code base. Its table DbInfo (database table
// DbInfo) with the columns and members that its callers use, and its TableAdapter (CalneLio/QlmTypedData.cs).
using System.Data;

namespace CalneLio
{
    public partial class DbInfoDs : DataSet
    {
        public DbInfoDs()
        {
            DataSetName = "DbInfoDs";
            Tables.Add(DbInfo = new DbInfoDataTable());
        }

        public DbInfoDataTable DbInfo { get; }

        public partial class DbInfoDataTable : QlmDataTable<DbInfoRow>
        {
            public DbInfoDataTable() : base("DbInfo", "ID:long,DbVersion,ProductVersion,LastDbUpdate:date,LastProductUpdate:date,LastAffiliatesUpdate:date,LicenseKey,PortalLicenseKey,LoggingLevel:long,PortalLicenseKeys,LastCustomersUpdate:date,LastOrganizationsUpdate:date,LastEmailTemplatesUpdate:date,DbVersionHistory,LastSearchesUpdate:date") { }
        }

        public partial class DbInfoRow : QlmDataRow
        {
            public DbInfoRow(DataRowBuilder builder) : base(builder) { }
            public string DbVersion { get => Get<string>("DbVersion"); set => Set("DbVersion", value); }
            public bool IsDbVersionNull() => IsNull("DbVersion");
            public string PortalLicenseKey { get => Get<string>("PortalLicenseKey"); set => Set("PortalLicenseKey", value); }
            public bool IsPortalLicenseKeyNull() => IsNull("PortalLicenseKey");
            public long LoggingLevel { get => Get<long>("LoggingLevel"); set => Set("LoggingLevel", value); }
            public bool IsLoggingLevelNull() => IsNull("LoggingLevel");
            public string PortalLicenseKeys { get => Get<string>("PortalLicenseKeys"); set => Set("PortalLicenseKeys", value); }
            public bool IsPortalLicenseKeysNull() => IsNull("PortalLicenseKeys");
            public string DbVersionHistory { get => Get<string>("DbVersionHistory"); set => Set("DbVersionHistory", value); }
            public bool IsDbVersionHistoryNull() => IsNull("DbVersionHistory");
            public System.DateTime LastSearchesUpdate { get => Get<System.DateTime>("LastSearchesUpdate"); set => Set("LastSearchesUpdate", value); }
            public bool IsLastSearchesUpdateNull() => IsNull("LastSearchesUpdate");
        }
    }
}

namespace CalneLio.DbInfoDsTableAdapters
{
    public partial class DbInfoTableAdapter : QlmTableAdapter
    {
        public DbInfoTableAdapter() : base("DbInfo", "ID") { }
    }
}
