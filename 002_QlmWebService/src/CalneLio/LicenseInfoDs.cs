// Written for part 002: the typed DataSet LicenseInfoDs is missing from the code base. Its table qryLicenseInfo (database table
// qryLicenseInfo) with the columns and members that its callers use, and its TableAdapter (CalneLio/QlmTypedData.cs).
using System.Data;

namespace CalneLio
{
    public partial class LicenseInfoDs : DataSet
    {
        public LicenseInfoDs()
        {
            DataSetName = "LicenseInfoDs";
            Tables.Add(qryLicenseInfo = new qryLicenseInfoDataTable());
        }

        public qryLicenseInfoDataTable qryLicenseInfo { get; }

        public partial class qryLicenseInfoDataTable : QlmDataTable<qryLicenseInfoRow>
        {
            public qryLicenseInfoDataTable() : base("qryLicenseInfo", "LicenseID:int,ActivationKey,ComputerKey,ComputerID,UserID:int,ProductName,VendorName,VendorID,MajorVersion,MinorVersion,OrderID,OrderStatus:long,ActivationCount:int,Comment,MaintenancePlanNotification:bool,GenericLicense:bool,ReleaseCount:int,NumLicenses:int,AvailableLicenses:int,ComputerName,ClientVersion,Disabled:bool,UserData1,SubscriptionDuration:int,FloatingSeats:int,FloatingLicenseLocation,ReceiptID,Properties,IP_Address,Features,BundleID,LegacyKey,MaxReleaseCount:int,MaxReleasePeriodInDays:int,OrganizationID:int,OrganizationName,OrganizationNotes,LicenseModel:long,AffiliateName,AffiliateID,FullName,Email,Phone,Fax,Mobile,CustomerOrganizationID:long,CustomerOrganizationName,CustomerOrganizationNotes,Company,Address1,Address2,State,Country,Zip,City,IncludeInMailList:bool,Notes,CustomerID:int,CreatedByAffiliate,Ipaddress1,PrivacyConsent:bool,LoginName,ProductID:int,ComputerType:int,OrderDate:date,LastAccessedDate:date,SubscriptionExpiryDate:date,MaintenanceRenewalDate:date,ActivationDate:date,ReleaseDate:date,OfflineExpiryDate:date,CreationDate:date") { }
        }

        public partial class qryLicenseInfoRow : QlmDataRow
        {
            public qryLicenseInfoRow(DataRowBuilder builder) : base(builder) { }
            public int LicenseID { get => Get<int>("LicenseID"); set => Set("LicenseID", value); }
            public string ActivationKey { get => Get<string>("ActivationKey"); set => Set("ActivationKey", value); }
            public bool IsActivationKeyNull() => IsNull("ActivationKey");
            public string ComputerKey { get => Get<string>("ComputerKey"); set => Set("ComputerKey", value); }
            public bool IsComputerKeyNull() => IsNull("ComputerKey");
            public string ComputerID { get => Get<string>("ComputerID"); set => Set("ComputerID", value); }
            public bool IsComputerIDNull() => IsNull("ComputerID");
            public int UserID { get => Get<int>("UserID"); set => Set("UserID", value); }
            public bool IsUserIDNull() => IsNull("UserID");
            public string ProductName { get => Get<string>("ProductName"); set => Set("ProductName", value); }
            public bool IsProductNameNull() => IsNull("ProductName");
            public string MajorVersion { get => Get<string>("MajorVersion"); set => Set("MajorVersion", value); }
            public bool IsMajorVersionNull() => IsNull("MajorVersion");
            public string MinorVersion { get => Get<string>("MinorVersion"); set => Set("MinorVersion", value); }
            public bool IsMinorVersionNull() => IsNull("MinorVersion");
            public string OrderID { get => Get<string>("OrderID"); set => Set("OrderID", value); }
            public bool IsOrderIDNull() => IsNull("OrderID");
            public string OrderStatus { get => Get<string>("OrderStatus"); set => Set("OrderStatus", value); }
            public bool IsOrderStatusNull() => IsNull("OrderStatus");
            public int ActivationCount { get => Get<int>("ActivationCount"); set => Set("ActivationCount", value); }
            public bool IsActivationCountNull() => IsNull("ActivationCount");
            public string Comment { get => Get<string>("Comment"); set => Set("Comment", value); }
            public bool IsCommentNull() => IsNull("Comment");
            public bool GenericLicense { get => Get<bool>("GenericLicense"); set => Set("GenericLicense", value); }
            public bool IsGenericLicenseNull() => IsNull("GenericLicense");
            public int ReleaseCount { get => Get<int>("ReleaseCount"); set => Set("ReleaseCount", value); }
            public bool IsReleaseCountNull() => IsNull("ReleaseCount");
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
            public int SubscriptionDuration { get => Get<int>("SubscriptionDuration"); set => Set("SubscriptionDuration", value); }
            public bool IsSubscriptionDurationNull() => IsNull("SubscriptionDuration");
            public int FloatingSeats { get => Get<int>("FloatingSeats"); set => Set("FloatingSeats", value); }
            public bool IsFloatingSeatsNull() => IsNull("FloatingSeats");
            public string FloatingLicenseLocation { get => Get<string>("FloatingLicenseLocation"); set => Set("FloatingLicenseLocation", value); }
            public bool IsFloatingLicenseLocationNull() => IsNull("FloatingLicenseLocation");
            public string ReceiptID { get => Get<string>("ReceiptID"); set => Set("ReceiptID", value); }
            public bool IsReceiptIDNull() => IsNull("ReceiptID");
            public string Properties { get => Get<string>("Properties"); set => Set("Properties", value); }
            public bool IsPropertiesNull() => IsNull("Properties");
            public string IP_Address { get => Get<string>("IP_Address"); set => Set("IP_Address", value); }
            public bool IsIP_AddressNull() => IsNull("IP_Address");
            public string Features { get => Get<string>("Features"); set => Set("Features", value); }
            public bool IsFeaturesNull() => IsNull("Features");
            public string LegacyKey { get => Get<string>("LegacyKey"); set => Set("LegacyKey", value); }
            public bool IsLegacyKeyNull() => IsNull("LegacyKey");
            public int MaxReleaseCount { get => Get<int>("MaxReleaseCount"); set => Set("MaxReleaseCount", value); }
            public bool IsMaxReleaseCountNull() => IsNull("MaxReleaseCount");
            public int MaxReleasePeriodInDays { get => Get<int>("MaxReleasePeriodInDays"); set => Set("MaxReleasePeriodInDays", value); }
            public bool IsMaxReleasePeriodInDaysNull() => IsNull("MaxReleasePeriodInDays");
            public string OrganizationName { get => Get<string>("OrganizationName"); set => Set("OrganizationName", value); }
            public bool IsOrganizationNameNull() => IsNull("OrganizationName");
            public string LicenseModel { get => Get<string>("LicenseModel"); set => Set("LicenseModel", value); }
            public bool IsLicenseModelNull() => IsNull("LicenseModel");
            public string AffiliateID { get => Get<string>("AffiliateID"); set => Set("AffiliateID", value); }
            public bool IsAffiliateIDNull() => IsNull("AffiliateID");
            public string FullName { get => Get<string>("FullName"); set => Set("FullName", value); }
            public bool IsFullNameNull() => IsNull("FullName");
            public string Email { get => Get<string>("Email"); set => Set("Email", value); }
            public bool IsEmailNull() => IsNull("Email");
            public string CustomerOrganizationName { get => Get<string>("CustomerOrganizationName"); set => Set("CustomerOrganizationName", value); }
            public bool IsCustomerOrganizationNameNull() => IsNull("CustomerOrganizationName");
            public string Company { get => Get<string>("Company"); set => Set("Company", value); }
            public bool IsCompanyNull() => IsNull("Company");
            public int ProductID { get => Get<int>("ProductID"); set => Set("ProductID", value); }
            public bool IsProductIDNull() => IsNull("ProductID");
            public string ComputerType { get => Get<string>("ComputerType"); set => Set("ComputerType", value); }
            public bool IsComputerTypeNull() => IsNull("ComputerType");
            public System.DateTime OrderDate { get => Get<System.DateTime>("OrderDate"); set => Set("OrderDate", value); }
            public System.DateTime LastAccessedDate { get => Get<System.DateTime>("LastAccessedDate"); set => Set("LastAccessedDate", value); }
            public bool IsLastAccessedDateNull() => IsNull("LastAccessedDate");
            public System.DateTime SubscriptionExpiryDate { get => Get<System.DateTime>("SubscriptionExpiryDate"); set => Set("SubscriptionExpiryDate", value); }
            public bool IsSubscriptionExpiryDateNull() => IsNull("SubscriptionExpiryDate");
            public System.DateTime MaintenanceRenewalDate { get => Get<System.DateTime>("MaintenanceRenewalDate"); set => Set("MaintenanceRenewalDate", value); }
            public bool IsMaintenanceRenewalDateNull() => IsNull("MaintenanceRenewalDate");
            public System.DateTime ActivationDate { get => Get<System.DateTime>("ActivationDate"); set => Set("ActivationDate", value); }
            public bool IsActivationDateNull() => IsNull("ActivationDate");
            public System.DateTime ReleaseDate { get => Get<System.DateTime>("ReleaseDate"); set => Set("ReleaseDate", value); }
            public bool IsReleaseDateNull() => IsNull("ReleaseDate");
            public System.DateTime OfflineExpiryDate { get => Get<System.DateTime>("OfflineExpiryDate"); set => Set("OfflineExpiryDate", value); }
            public bool IsOfflineExpiryDateNull() => IsNull("OfflineExpiryDate");
            public System.DateTime CreationDate { get => Get<System.DateTime>("CreationDate"); set => Set("CreationDate", value); }
        }
    }
}

namespace CalneLio.LicenseInfoDsTableAdapters
{
    public partial class qryLicenseInfoTableAdapter : QlmTableAdapter
    {
        public qryLicenseInfoTableAdapter() : base("qryLicenseInfo", "LicenseID") { }
        public virtual int? CountOfPermanentLicensesWithExpiryCriteria() => System.Convert.ToInt32(Scalar("SELECT COUNT(*) FROM qryLicenseInfo WHERE LicenseModel = 1 AND (SubscriptionExpiryDate IS NOT NULL OR SubscriptionDuration > 0)"));
        public virtual int FillByAffiliateID(LicenseInfoDs.qryLicenseInfoDataTable dataTable, string AffiliateID) => FillWith(dataTable, "WHERE AffiliateID = ?", AffiliateID);
        public virtual LicenseInfoDs.qryLicenseInfoDataTable GetEmptyRow() => GetWith<LicenseInfoDs.qryLicenseInfoDataTable>("WHERE 1 = 0");
        public virtual LicenseInfoDs.qryLicenseInfoDataTable GetLicenseInfo(string ActivationKey) => GetWith<LicenseInfoDs.qryLicenseInfoDataTable>("WHERE ActivationKey = ?", ActivationKey);
        public virtual LicenseInfoDs.qryLicenseInfoDataTable GetRecentOrders(System.DateTime OrderDate) => GetWith<LicenseInfoDs.qryLicenseInfoDataTable>("WHERE OrderDate >= ? ORDER BY OrderDate DESC", OrderDate);
        public virtual LicenseInfoDs.qryLicenseInfoDataTable GetTopLicenses(int MaxRecords, int UserID, int CustomerOrganizationID) => GetWith<LicenseInfoDs.qryLicenseInfoDataTable>("WHERE UserID = ? OR CustomerOrganizationID = ? ORDER BY LicenseID DESC LIMIT ?", UserID, CustomerOrganizationID, MaxRecords);
        public virtual int? GetTotalLicenses() => System.Convert.ToInt32(Scalar("SELECT COUNT(*) FROM LicenseKeys"));
        public virtual int? GetTotalLicensesForUserGroup(string AffiliateID) => System.Convert.ToInt32(Scalar("SELECT COUNT(*) FROM LicenseKeys WHERE AffiliateID = ?", AffiliateID));
    }
}
