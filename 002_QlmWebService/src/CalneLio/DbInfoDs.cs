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
            public int LoggingLevel { get => Get<int>("LoggingLevel"); set => Set("LoggingLevel", value); }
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
        public virtual DbInfoDs.DbInfoDataTable GetData() => GetWith<DbInfoDs.DbInfoDataTable>("");
        public virtual int InsertDbVersion(int ID, string DbVersion, System.DateTime LastDbUpdate) => Execute("INSERT INTO DbInfo (ID, DbVersion, LastDbUpdate) VALUES (?, ?, ?)", ID, DbVersion, LastDbUpdate);
        public virtual int InsertProductInfo(int ID, string ProductVersion, System.DateTime LastProductUpdate) => Execute("INSERT INTO DbInfo (ID, ProductVersion, LastProductUpdate) VALUES (?, ?, ?)", ID, ProductVersion, LastProductUpdate);
        public virtual int RegisterPortalCALs(string PortalLicenseKeys, long ID) => Execute("UPDATE DbInfo SET PortalLicenseKeys = ? WHERE ID = ?", PortalLicenseKeys, ID);
        public virtual int RegisterPortalLicenseKey(string PortalLicenseKey, int ID) => Execute("UPDATE DbInfo SET PortalLicenseKey = ? WHERE ID = ?", PortalLicenseKey, ID);
        public virtual int SetAffiliatesLastUpdate(System.DateTime LastAffiliatesUpdate) => Execute("UPDATE DbInfo SET LastAffiliatesUpdate = ?", LastAffiliatesUpdate);
        public virtual int SetCustomersLastUpdate(System.DateTime LastCustomersUpdate) => Execute("UPDATE DbInfo SET LastCustomersUpdate = ?", LastCustomersUpdate);
        public virtual int SetOrganizationsLastUpdate(System.DateTime LastOrganizationsUpdate) => Execute("UPDATE DbInfo SET LastOrganizationsUpdate = ?", LastOrganizationsUpdate);
        public virtual int SetSearchesLastUpdate(System.DateTime LastSearchesUpdate) => Execute("UPDATE DbInfo SET LastSearchesUpdate = ?", LastSearchesUpdate);
        public virtual int UpdateDbVersion(string DbVersion, System.DateTime LastDbUpdate, string DbVersionHistory) => Execute("UPDATE DbInfo SET DbVersion = ?, LastDbUpdate = ?, DbVersionHistory = ?", DbVersion, LastDbUpdate, DbVersionHistory);
        public virtual int UpdateLoggingLevel(int LoggingLevel) => Execute("UPDATE DbInfo SET LoggingLevel = ?", LoggingLevel);
        public virtual int UpdateProductInfo(System.DateTime LastProductUpdate, string ProductVersion) => Execute("UPDATE DbInfo SET LastProductUpdate = ?, ProductVersion = ?", LastProductUpdate, ProductVersion);
    }
}
