// Written for part 002: the typed DataSet LicenseKeysDs is missing from the code base. Its table LicenseKeys (database table
// LicenseKeys) with the columns and members that its callers use, and its TableAdapter (CalneLio/QlmTypedData.cs).
using System.Data;

namespace CalneLio
{
    public partial class LicenseKeysDs : DataSet
    {
        public LicenseKeysDs()
        {
            DataSetName = "LicenseKeysDs";
            Tables.Add(LicenseKeys = new LicenseKeysDataTable());
        }

        public LicenseKeysDataTable LicenseKeys { get; }

        public partial class LicenseKeysDataTable : QlmDataTable<LicenseKeysRow>
        {
            public LicenseKeysDataTable() : base("LicenseKeys", "ID:int,ActivationKey,ComputerKey,ComputerID,UserID:int,ProductID:int,MajorVersion,MinorVersion,OrderDate:date,ActivationDate:date,LastAccessedDate:date,CreationDate:date,ActivationCount:int,OrderID,Comment,MaintenanceRenewalDate:date,MaintenancePlanNotification:bool,SubscriptionExpiryDate:date,GenericLicense:bool,ReleaseCount:int,ReleaseDate:date,NumLicenses:int,AvailableLicenses:int,ComputerName,ClientVersion,Disabled:bool,UserData1,AffiliateID,ReceiptID,OrderStatus:long,FloatingSeats:int,FloatingLicenseLocation,Properties,IP_Address,Features,SubscriptionDuration:int,LicenseModel:long,ComputerType:int,BundleID,LegacyKey,MaxReleaseCount:int,MaxReleasePeriodInDays:int,OrganizationID:int,OfflineExpiryDate:date") { }
        }

        public partial class LicenseKeysRow : QlmDataRow
        {
            public LicenseKeysRow(DataRowBuilder builder) : base(builder) { }
            public string ActivationKey { get => Get<string>("ActivationKey"); set => Set("ActivationKey", value); }
            public bool IsActivationKeyNull() => IsNull("ActivationKey");
            public string ComputerKey { get => Get<string>("ComputerKey"); set => Set("ComputerKey", value); }
            public bool IsComputerKeyNull() => IsNull("ComputerKey");
            public string ComputerID { get => Get<string>("ComputerID"); set => Set("ComputerID", value); }
            public bool IsComputerIDNull() => IsNull("ComputerID");
            public int UserID { get => Get<int>("UserID"); set => Set("UserID", value); }
            public bool IsUserIDNull() => IsNull("UserID");
            public int ProductID { get => Get<int>("ProductID"); set => Set("ProductID", value); }
            public bool IsProductIDNull() => IsNull("ProductID");
            public string MajorVersion { get => Get<string>("MajorVersion"); set => Set("MajorVersion", value); }
            public bool IsMajorVersionNull() => IsNull("MajorVersion");
            public string MinorVersion { get => Get<string>("MinorVersion"); set => Set("MinorVersion", value); }
            public bool IsMinorVersionNull() => IsNull("MinorVersion");
            public System.DateTime OrderDate { get => Get<System.DateTime>("OrderDate"); set => Set("OrderDate", value); }
            public bool IsOrderDateNull() => IsNull("OrderDate");
            public System.DateTime ActivationDate { get => Get<System.DateTime>("ActivationDate"); set => Set("ActivationDate", value); }
            public bool IsActivationDateNull() => IsNull("ActivationDate");
            public System.DateTime LastAccessedDate { get => Get<System.DateTime>("LastAccessedDate"); set => Set("LastAccessedDate", value); }
            public bool IsLastAccessedDateNull() => IsNull("LastAccessedDate");
            public System.DateTime CreationDate { get => Get<System.DateTime>("CreationDate"); set => Set("CreationDate", value); }
            public bool IsCreationDateNull() => IsNull("CreationDate");
            public int ActivationCount { get => Get<int>("ActivationCount"); set => Set("ActivationCount", value); }
            public bool IsActivationCountNull() => IsNull("ActivationCount");
            public string OrderID { get => Get<string>("OrderID"); set => Set("OrderID", value); }
            public bool IsOrderIDNull() => IsNull("OrderID");
            public string Comment { get => Get<string>("Comment"); set => Set("Comment", value); }
            public bool IsCommentNull() => IsNull("Comment");
            public System.DateTime MaintenanceRenewalDate { get => Get<System.DateTime>("MaintenanceRenewalDate"); set => Set("MaintenanceRenewalDate", value); }
            public bool IsMaintenanceRenewalDateNull() => IsNull("MaintenanceRenewalDate");
            public bool MaintenancePlanNotification { get => Get<bool>("MaintenancePlanNotification"); set => Set("MaintenancePlanNotification", value); }
            public bool IsMaintenancePlanNotificationNull() => IsNull("MaintenancePlanNotification");
            public System.DateTime SubscriptionExpiryDate { get => Get<System.DateTime>("SubscriptionExpiryDate"); set => Set("SubscriptionExpiryDate", value); }
            public bool IsSubscriptionExpiryDateNull() => IsNull("SubscriptionExpiryDate");
            public bool GenericLicense { get => Get<bool>("GenericLicense"); set => Set("GenericLicense", value); }
            public bool IsGenericLicenseNull() => IsNull("GenericLicense");
            public int ReleaseCount { get => Get<int>("ReleaseCount"); set => Set("ReleaseCount", value); }
            public bool IsReleaseCountNull() => IsNull("ReleaseCount");
            public System.DateTime ReleaseDate { get => Get<System.DateTime>("ReleaseDate"); set => Set("ReleaseDate", value); }
            public bool IsReleaseDateNull() => IsNull("ReleaseDate");
            public int NumLicenses { get => Get<int>("NumLicenses"); set => Set("NumLicenses", value); }
            public bool IsNumLicensesNull() => IsNull("NumLicenses");
            public int AvailableLicenses { get => Get<int>("AvailableLicenses"); set => Set("AvailableLicenses", value); }
            public bool IsAvailableLicensesNull() => IsNull("AvailableLicenses");
            public string ComputerName { get => Get<string>("ComputerName"); set => Set("ComputerName", value); }
            public bool IsComputerNameNull() => IsNull("ComputerName");
            public string ClientVersion { get => Get<string>("ClientVersion"); set => Set("ClientVersion", value); }
            public bool IsClientVersionNull() => IsNull("ClientVersion");
            public bool Disabled { get => Get<bool>("Disabled"); set => Set("Disabled", value); }
            public bool IsDisabledNull() => IsNull("Disabled");
            public string UserData1 { get => Get<string>("UserData1"); set => Set("UserData1", value); }
            public bool IsUserData1Null() => IsNull("UserData1");
            public string AffiliateID { get => Get<string>("AffiliateID"); set => Set("AffiliateID", value); }
            public bool IsAffiliateIDNull() => IsNull("AffiliateID");
            public string ReceiptID { get => Get<string>("ReceiptID"); set => Set("ReceiptID", value); }
            public bool IsReceiptIDNull() => IsNull("ReceiptID");
            public int OrderStatus { get => Get<int>("OrderStatus"); set => Set("OrderStatus", value); }
            public bool IsOrderStatusNull() => IsNull("OrderStatus");
            public int FloatingSeats { get => Get<int>("FloatingSeats"); set => Set("FloatingSeats", value); }
            public bool IsFloatingSeatsNull() => IsNull("FloatingSeats");
            public string FloatingLicenseLocation { get => Get<string>("FloatingLicenseLocation"); set => Set("FloatingLicenseLocation", value); }
            public bool IsFloatingLicenseLocationNull() => IsNull("FloatingLicenseLocation");
            public string Properties { get => Get<string>("Properties"); set => Set("Properties", value); }
            public bool IsPropertiesNull() => IsNull("Properties");
            public string IP_Address { get => Get<string>("IP_Address"); set => Set("IP_Address", value); }
            public bool IsIP_AddressNull() => IsNull("IP_Address");
            public string Features { get => Get<string>("Features"); set => Set("Features", value); }
            public bool IsFeaturesNull() => IsNull("Features");
            public int SubscriptionDuration { get => Get<int>("SubscriptionDuration"); set => Set("SubscriptionDuration", value); }
            public bool IsSubscriptionDurationNull() => IsNull("SubscriptionDuration");
            public int LicenseModel { get => Get<int>("LicenseModel"); set => Set("LicenseModel", value); }
            public bool IsLicenseModelNull() => IsNull("LicenseModel");
            public int ComputerType { get => Get<int>("ComputerType"); set => Set("ComputerType", value); }
            public bool IsComputerTypeNull() => IsNull("ComputerType");
            public string BundleID { get => Get<string>("BundleID"); set => Set("BundleID", value); }
            public bool IsBundleIDNull() => IsNull("BundleID");
            public string LegacyKey { get => Get<string>("LegacyKey"); set => Set("LegacyKey", value); }
            public bool IsLegacyKeyNull() => IsNull("LegacyKey");
            public int MaxReleaseCount { get => Get<int>("MaxReleaseCount"); set => Set("MaxReleaseCount", value); }
            public bool IsMaxReleaseCountNull() => IsNull("MaxReleaseCount");
            public int MaxReleasePeriodInDays { get => Get<int>("MaxReleasePeriodInDays"); set => Set("MaxReleasePeriodInDays", value); }
            public bool IsMaxReleasePeriodInDaysNull() => IsNull("MaxReleasePeriodInDays");
            public int OrganizationID { get => Get<int>("OrganizationID"); set => Set("OrganizationID", value); }
            public bool IsOrganizationIDNull() => IsNull("OrganizationID");
            public System.DateTime OfflineExpiryDate { get => Get<System.DateTime>("OfflineExpiryDate"); set => Set("OfflineExpiryDate", value); }
            public bool IsOfflineExpiryDateNull() => IsNull("OfflineExpiryDate");
        }
    }
}
