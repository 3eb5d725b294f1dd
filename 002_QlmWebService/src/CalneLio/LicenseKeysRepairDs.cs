// Written for part 002: the typed DataSet LicenseKeysRepairDs is missing from the code base. Its table LicenseKeysRepair (database table
// LicenseKeys) with the columns and members that its callers use, and its TableAdapter (CalneLio/QlmTypedData.cs).
using System.Data;

namespace CalneLio
{
    public partial class LicenseKeysRepairDs : DataSet
    {
        public LicenseKeysRepairDs()
        {
            DataSetName = "LicenseKeysRepairDs";
            Tables.Add(LicenseKeysRepair = new LicenseKeysRepairDataTable());
        }

        public LicenseKeysRepairDataTable LicenseKeysRepair { get; }

        public partial class LicenseKeysRepairDataTable : QlmDataTable<LicenseKeysRepairRow>
        {
            public LicenseKeysRepairDataTable() : base("LicenseKeysRepair", "ID:int,ActivationKey,ComputerKey,ComputerID,UserID:int,ProductID:int,MajorVersion,MinorVersion,OrderDate:date,ActivationDate:date,LastAccessedDate:date,CreationDate:date,ActivationCount:int,OrderID,Comment,MaintenanceRenewalDate:date,MaintenancePlanNotification:bool,SubscriptionExpiryDate:date,GenericLicense:bool,ReleaseCount:int,ReleaseDate:date,NumLicenses:int,AvailableLicenses:int,ComputerName,ClientVersion,Disabled:bool,UserData1,AffiliateID,ReceiptID,OrderStatus:long,FloatingSeats:int,FloatingLicenseLocation,Properties,IpAddress,Features,SubscriptionDuration:int,LicenseModel:long,ComputerType:int,BundleID,LegacyKey,MaxReleaseCount:int,MaxReleasePeriodInDays:int,OrganizationID:int,OfflineExpiryDate:date") { }
        }

        public partial class LicenseKeysRepairRow : QlmDataRow
        {
            public LicenseKeysRepairRow(DataRowBuilder builder) : base(builder) { }
            public int ID { get => Get<int>("ID"); set => Set("ID", value); }
            public string ActivationKey { get => Get<string>("ActivationKey"); set => Set("ActivationKey", value); }
        }
    }
}

namespace CalneLio.LicenseKeysRepairDsTableAdapters
{
    public partial class LicenseKeysRepairTableAdapter : QlmTableAdapter
    {
        public LicenseKeysRepairTableAdapter() : base("LicenseKeys", "ID") { }
        public virtual int DeleteLicenseByID(int ID) => Execute("DELETE FROM LicenseKeys WHERE ID = ?", ID);
        public virtual LicenseKeysRepairDs.LicenseKeysRepairDataTable FindDuplicateActivationKeys() => GetWith<LicenseKeysRepairDs.LicenseKeysRepairDataTable>("SELECT MIN(ID) AS ID, ActivationKey FROM LicenseKeys GROUP BY ActivationKey HAVING COUNT(*) > 1");
        public virtual LicenseKeysRepairDs.LicenseKeysRepairDataTable FindDuplicateKeysPerActivationKey(string ActivationKey) => GetWith<LicenseKeysRepairDs.LicenseKeysRepairDataTable>("WHERE ActivationKey = ? ORDER BY ID", ActivationKey);
    }
}
