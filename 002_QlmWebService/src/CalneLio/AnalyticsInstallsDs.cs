// Written for part 002: the typed DataSet AnalyticsInstallsDs is missing from the code base. Its table AnalyticsInstalls (database table
// AnalyticsInstalls) with the columns and members that its callers use, and its TableAdapter (CalneLio/QlmTypedData.cs).
using System.Data;

namespace CalneLio
{
    public partial class AnalyticsInstallsDs : DataSet
    {
        public AnalyticsInstallsDs()
        {
            DataSetName = "AnalyticsInstallsDs";
            Tables.Add(AnalyticsInstalls = new AnalyticsInstallsDataTable());
        }

        public AnalyticsInstallsDataTable AnalyticsInstalls { get; }

        public partial class AnalyticsInstallsDataTable : QlmDataTable<AnalyticsInstallsRow>
        {
            public AnalyticsInstallsDataTable() : base("AnalyticsInstalls", "InstallID,IPAddress,SoftwareVersion,OS,Country,Trial:bool,ComputerName,InstalledDate:date,UninstallDate:date,ExpiryDate:date,ActivationKey,ComputerID,ComputerKey,ProductName,ProductMajorVersion,ProductMinorVersion,LastAccessedDate:date,DaysUsed:long,CustomData1,CustomData2,CustomData3,DaysUsedUpdated:date") { }
        }

        public partial class AnalyticsInstallsRow : QlmDataRow
        {
            public AnalyticsInstallsRow(DataRowBuilder builder) : base(builder) { }
            public string InstallID { get => Get<string>("InstallID"); set => Set("InstallID", value); }
            public string IPAddress { get => Get<string>("IPAddress"); set => Set("IPAddress", value); }
            public string SoftwareVersion { get => Get<string>("SoftwareVersion"); set => Set("SoftwareVersion", value); }
            public bool IsSoftwareVersionNull() => IsNull("SoftwareVersion");
            public string OS { get => Get<string>("OS"); set => Set("OS", value); }
            public bool IsOSNull() => IsNull("OS");
            public string Country { get => Get<string>("Country"); set => Set("Country", value); }
            public bool Trial { get => Get<bool>("Trial"); set => Set("Trial", value); }
            public string ComputerName { get => Get<string>("ComputerName"); set => Set("ComputerName", value); }
            public bool IsComputerNameNull() => IsNull("ComputerName");
            public System.DateTime InstalledDate { get => Get<System.DateTime>("InstalledDate"); set => Set("InstalledDate", value); }
            public string ActivationKey { get => Get<string>("ActivationKey"); set => Set("ActivationKey", value); }
            public bool IsActivationKeyNull() => IsNull("ActivationKey");
            public string ComputerID { get => Get<string>("ComputerID"); set => Set("ComputerID", value); }
            public bool IsComputerIDNull() => IsNull("ComputerID");
            public string ComputerKey { get => Get<string>("ComputerKey"); set => Set("ComputerKey", value); }
            public string ProductName { get => Get<string>("ProductName"); set => Set("ProductName", value); }
            public string ProductMajorVersion { get => Get<string>("ProductMajorVersion"); set => Set("ProductMajorVersion", value); }
            public bool IsProductMajorVersionNull() => IsNull("ProductMajorVersion");
            public string ProductMinorVersion { get => Get<string>("ProductMinorVersion"); set => Set("ProductMinorVersion", value); }
            public bool IsProductMinorVersionNull() => IsNull("ProductMinorVersion");
            public System.DateTime LastAccessedDate { get => Get<System.DateTime>("LastAccessedDate"); set => Set("LastAccessedDate", value); }
            public bool IsLastAccessedDateNull() => IsNull("LastAccessedDate");
            public int DaysUsed { get => Get<int>("DaysUsed"); set => Set("DaysUsed", value); }
            public bool IsDaysUsedNull() => IsNull("DaysUsed");
            public string CustomData1 { get => Get<string>("CustomData1"); set => Set("CustomData1", value); }
            public bool IsCustomData1Null() => IsNull("CustomData1");
            public string CustomData2 { get => Get<string>("CustomData2"); set => Set("CustomData2", value); }
            public bool IsCustomData2Null() => IsNull("CustomData2");
            public string CustomData3 { get => Get<string>("CustomData3"); set => Set("CustomData3", value); }
            public bool IsCustomData3Null() => IsNull("CustomData3");
            public System.DateTime DaysUsedUpdated { get => Get<System.DateTime>("DaysUsedUpdated"); set => Set("DaysUsedUpdated", value); }
            public bool IsDaysUsedUpdatedNull() => IsNull("DaysUsedUpdated");
        }
    }
}

namespace CalneLio.AnalyticsInstallsDsTableAdapters
{
    public partial class AnalyticsInstallsTableAdapter : QlmTableAdapter
    {
        public AnalyticsInstallsTableAdapter() : base("AnalyticsInstalls", "InstallID", false) { }
        public virtual int AddInstall(string InstallID, string IPAddress, string SoftwareVersion, string OS, string Country, bool Trial, string ComputerName, System.DateTime InstalledDate, string ActivationKey, string ComputerID, string ComputerKey, string ProductName, string ProductMajorVersion, string ProductMinorVersion, System.DateTime LastAccessedDate) =>
            InsertValues("InstallID,IPAddress,SoftwareVersion,OS,Country,Trial,ComputerName,InstalledDate,ActivationKey,ComputerID,ComputerKey,ProductName,ProductMajorVersion,ProductMinorVersion,LastAccessedDate", InstallID, IPAddress, SoftwareVersion, OS, Country, Trial, ComputerName, InstalledDate, ActivationKey, ComputerID, ComputerKey, ProductName, ProductMajorVersion, ProductMinorVersion, LastAccessedDate);
        public virtual int AddInstallWithCustomData(string InstallID, string IPAddress, string SoftwareVersion, string OS, string Country, bool Trial, string ComputerName, System.DateTime InstalledDate, string ActivationKey, string ComputerID, string ComputerKey, string ProductName, string ProductMajorVersion, string ProductMinorVersion, System.DateTime LastAccessedDate, string CustomData1, string CustomData2, string CustomData3) =>
            InsertValues("InstallID,IPAddress,SoftwareVersion,OS,Country,Trial,ComputerName,InstalledDate,ActivationKey,ComputerID,ComputerKey,ProductName,ProductMajorVersion,ProductMinorVersion,LastAccessedDate,CustomData1,CustomData2,CustomData3", InstallID, IPAddress, SoftwareVersion, OS, Country, Trial, ComputerName, InstalledDate, ActivationKey, ComputerID, ComputerKey, ProductName, ProductMajorVersion, ProductMinorVersion, LastAccessedDate, CustomData1, CustomData2, CustomData3);
        private AnalyticsInstallsDs.AnalyticsInstallsDataTable Get(string where, params object[] args) => GetWith<AnalyticsInstallsDs.AnalyticsInstallsDataTable>(where, args);
        public virtual int DeleteAll() => Execute("DELETE FROM AnalyticsInstalls");
        public virtual int DeleteInstall(string InstallID) => Execute("DELETE FROM AnalyticsInstalls WHERE InstallID = ?", InstallID);
        public virtual int DeleteInstallByDate(System.DateTime InstalledDate) => Execute("DELETE FROM AnalyticsInstalls WHERE InstalledDate < ?", InstalledDate);
        public virtual AnalyticsInstallsDs.AnalyticsInstallsDataTable GetDataWithCalculatedFields() => Get("SELECT *, DATEDIFF(COALESCE(LastAccessedDate, InstalledDate), InstalledDate) AS DaysSinceInstall FROM AnalyticsInstalls");
        public virtual AnalyticsInstallsDs.AnalyticsInstallsDataTable GetInstallInfo(string InstallID) => Get("WHERE InstallID = ?", InstallID);
        public virtual AnalyticsInstallsDs.AnalyticsInstallsDataTable GetLicenseInfoByActivationKey(string ActivationKey, string ComputerID) =>
            Get("SELECT *, DATEDIFF(NOW(), LastAccessedDate) AS IdleDays, DATEDIFF(NOW(), InstalledDate) AS DaysInstalled FROM AnalyticsInstalls WHERE ActivationKey = ? AND ComputerID = ?", ActivationKey, ComputerID);
        public virtual int RemoveInstall(System.DateTime UninstallDate, string InstallID) => Execute("UPDATE AnalyticsInstalls SET UninstallDate = ? WHERE InstallID = ?", UninstallDate, InstallID);
        public virtual int StripDashesFromActivationKey() => Execute("UPDATE AnalyticsInstalls SET ActivationKey = REPLACE(ActivationKey, '-', '') WHERE ActivationKey LIKE '%-%'");
        public virtual int UpdateDaysUsed(int DaysUsed, System.DateTime DaysUsedUpdated, string InstallID) => Execute("UPDATE AnalyticsInstalls SET DaysUsed = ?, DaysUsedUpdated = ? WHERE InstallID = ?", DaysUsed, DaysUsedUpdated, InstallID);
        public virtual int UpdateLastAccessedDate(System.DateTime LastAccessedDate, string InstallID) => Execute("UPDATE AnalyticsInstalls SET LastAccessedDate = ? WHERE InstallID = ?", LastAccessedDate, InstallID);
        public virtual int UpdateInstallWithCustomData(string IPAddress, string SoftwareVersion, string OS, string Country, bool Trial, string ComputerName, string ActivationKey, string ComputerID, string ComputerKey, string ProductName, string ProductMajorVersion, string ProductMinorVersion, System.DateTime LastAccessedDate,
            string CustomData1, string CustomData1Keep, string CustomData2, string CustomData2Keep, string CustomData3, string CustomData3Keep, string InstallID) =>
            Execute("UPDATE AnalyticsInstalls SET IPAddress = ?, SoftwareVersion = ?, OS = ?, Country = ?, Trial = ?, ComputerName = ?, ActivationKey = ?, ComputerID = ?, ComputerKey = ?, ProductName = ?, ProductMajorVersion = ?, ProductMinorVersion = ?, LastAccessedDate = ?, " +
                "CustomData1 = COALESCE(NULLIF(?, ''), CustomData1, ?), CustomData2 = COALESCE(NULLIF(?, ''), CustomData2, ?), CustomData3 = COALESCE(NULLIF(?, ''), CustomData3, ?) WHERE InstallID = ?",
                IPAddress, SoftwareVersion, OS, Country, Trial, ComputerName, ActivationKey, ComputerID, ComputerKey, ProductName, ProductMajorVersion, ProductMinorVersion, LastAccessedDate, CustomData1, CustomData1Keep, CustomData2, CustomData2Keep, CustomData3, CustomData3Keep, InstallID);
    }
}
