// Written for part 002: the typed DataSet AnalyticsInstallsHistoryDs is missing from the code base. Its table AnalyticsInstallsHistory (database table
// AnalyticsInstallsHistory) with the columns and members that its callers use, and its TableAdapter (CalneLio/QlmTypedData.cs).
using System.Data;

namespace CalneLio
{
    public partial class AnalyticsInstallsHistoryDs : DataSet
    {
        public AnalyticsInstallsHistoryDs()
        {
            DataSetName = "AnalyticsInstallsHistoryDs";
            Tables.Add(AnalyticsInstallsHistory = new AnalyticsInstallsHistoryDataTable());
        }

        public AnalyticsInstallsHistoryDataTable AnalyticsInstallsHistory { get; }

        public partial class AnalyticsInstallsHistoryDataTable : QlmDataTable<AnalyticsInstallsHistoryRow>
        {
            public AnalyticsInstallsHistoryDataTable() : base("AnalyticsInstallsHistory", "ID:int,InstallID,Ipaddress,SoftwareVersion,Os,Country,ComputerName,InstalledDate:date,ActivationKey,ComputerID,ComputerKey,ProductName,ProductMajorVersion,ProductMinorVersion,CustomData1,CustomData2,CustomData3,FullName,Email,Company,OrganizationName,LicenseModel,Features,AffiliateID,Trial:bool,UninstallDate:date,ExpiryDate:date,LastAccessedDate:date,DaysUsed:long,DaysUsedUpdated:date") { }
        }

        public partial class AnalyticsInstallsHistoryRow : QlmDataRow
        {
            public AnalyticsInstallsHistoryRow(DataRowBuilder builder) : base(builder) { }
        }
    }
}

namespace CalneLio.AnalyticsInstallsHistoryDsTableAdapters
{
    public partial class AnalyticsInstallsHistoryTableAdapter : QlmTableAdapter
    {
        public AnalyticsInstallsHistoryTableAdapter() : base("AnalyticsInstallsHistory", "ID") { }
        public virtual int InsertRecord(string InstallID, string IPAddress, string SoftwareVersion, string OS, string Country, bool Trial, string ComputerName, System.DateTime InstalledDate, System.DateTime UninstallDate, System.DateTime ExpiryDate, string ActivationKey, string ComputerID, string ComputerKey, string ProductName, string ProductMajorVersion, string ProductMinorVersion, System.DateTime LastAccessedDate, long DaysUsed, string CustomData1, string CustomData2, string CustomData3, System.DateTime DaysUsedUpdated) =>
            InsertValues("InstallID,IPAddress,SoftwareVersion,OS,Country,Trial,ComputerName,InstalledDate,UninstallDate,ExpiryDate,ActivationKey,ComputerID,ComputerKey,ProductName,ProductMajorVersion,ProductMinorVersion,LastAccessedDate,DaysUsed,CustomData1,CustomData2,CustomData3,DaysUsedUpdated", InstallID, IPAddress, SoftwareVersion, OS, Country, Trial, ComputerName, InstalledDate, UninstallDate, ExpiryDate, ActivationKey, ComputerID, ComputerKey, ProductName, ProductMajorVersion, ProductMinorVersion, LastAccessedDate, DaysUsed, CustomData1, CustomData2, CustomData3, DaysUsedUpdated);
    }
}
