// Written for part 002: the typed DataSet LicenseKeysHistoryDs is missing from the code base. Its table LicenseKeysHistory (database table
// LicenseKeysHistory) with the columns and members that its callers use, and its TableAdapter (CalneLio/QlmTypedData.cs).
using System.Data;

namespace CalneLio
{
    public partial class LicenseKeysHistoryDs : DataSet
    {
        public LicenseKeysHistoryDs()
        {
            DataSetName = "LicenseKeysHistoryDs";
            Tables.Add(LicenseKeysHistory = new LicenseKeysHistoryDataTable());
        }

        public LicenseKeysHistoryDataTable LicenseKeysHistory { get; }

        public partial class LicenseKeysHistoryDataTable : QlmDataTable<LicenseKeysHistoryRow>
        {
            public LicenseKeysHistoryDataTable() : base("LicenseKeysHistory", "ID:int,ActivationKey,ComputerKey,ComputerID,UserID:int,ProductID:int,MajorVersion,MinorVersion,OrderDate:date,ActivationDate:date,LastAccessedDate:date,CreationDate:date,ActivationCount:int,OrderID,Comment,MaintenanceRenewalDate:date,MaintenancePlanNotification:bool,SubscriptionExpiryDate:date,GenericLicense:bool,ReleaseCount:int,ReleaseDate:date,NumLicenses:int,AvailableLicenses:int,ComputerName,ClientVersion,Disabled:bool,UserData1,AffiliateID,ReceiptID,OrderStatus:long,FloatingSeats:int,FloatingLicenseLocation,Properties,IP_Address,Features,SubscriptionDuration:int,LicenseModel:int,ComputerType:int,BundleID,LegacyKey,MaxReleaseCount:int,MaxReleasePeriodInDays:int,OrganizationID:int,OfflineExpiryDate:date,UserData3,UpgradeEligibilityDate:date") { }
        }

        public partial class LicenseKeysHistoryRow : QlmDataRow
        {
            public LicenseKeysHistoryRow(DataRowBuilder builder) : base(builder) { }
            public string ComputerID { get => Get<string>("ComputerID"); set => Set("ComputerID", value); }
            public System.DateTime OrderDate { get => Get<System.DateTime>("OrderDate"); set => Set("OrderDate", value); }
            public bool IsOrderDateNull() => IsNull("OrderDate");
            public System.DateTime ActivationDate { get => Get<System.DateTime>("ActivationDate"); set => Set("ActivationDate", value); }
            public bool IsActivationDateNull() => IsNull("ActivationDate");
            public System.DateTime SubscriptionExpiryDate { get => Get<System.DateTime>("SubscriptionExpiryDate"); set => Set("SubscriptionExpiryDate", value); }
            public bool IsSubscriptionExpiryDateNull() => IsNull("SubscriptionExpiryDate");
            public string ComputerName { get => Get<string>("ComputerName"); set => Set("ComputerName", value); }
            public bool Disabled { get => Get<bool>("Disabled"); set => Set("Disabled", value); }
        }
    }
}
