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
            public AnalyticsInstallsHistoryDataTable() : base("AnalyticsInstallsHistory", "InstallID,Ipaddress,SoftwareVersion,Os,Country,ComputerName,InstalledDate:date,ActivationKey,ComputerID,ComputerKey,ProductName,ProductMajorVersion,ProductMinorVersion,CustomData1,CustomData2,CustomData3,FullName,Email,Company,OrganizationName,LicenseModel,Features,AffiliateID") { }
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
        public AnalyticsInstallsHistoryTableAdapter() : base("AnalyticsInstallsHistory", "InstallID", false) { }
    }
}
