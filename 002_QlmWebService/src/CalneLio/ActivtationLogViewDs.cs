// Written for part 002: the typed DataSet ActivtationLogViewDs is missing from the code base. Its table qryActivationLog (database table
// qryActivationLog) with the columns and members that its callers use, and its TableAdapter (CalneLio/QlmTypedData.cs).
using System.Data;

namespace CalneLio
{
    public partial class ActivtationLogViewDs : DataSet
    {
        public ActivtationLogViewDs()
        {
            DataSetName = "ActivtationLogViewDs";
            Tables.Add(qryActivationLog = new qryActivationLogDataTable());
        }

        public qryActivationLogDataTable qryActivationLog { get; }

        public partial class qryActivationLogDataTable : QlmDataTable<qryActivationLogRow>
        {
            public qryActivationLogDataTable() : base("qryActivationLog", "ID:int,ActivationKey,ComputerKey,ComputerName,ComputerID,ActivationDate:date,LastAccessedDate:date,ActivationCount:int,UserData1,IpAddress,PrivacyConsent:bool,PrivacyConsentLastUpdate:date,ClientVersion,OfflineExpiryDate:date,ComputerType,ProductID:int,ProductName,MajorVersion,MinorVersion,OrderID,OrderDate:date,OrderStatus,CreationDate:date,MaintenanceRenewalDate:date,ReleaseCount:int,ReleaseDate:date,NumLicenses:int,AvailableLicenses:int,Disabled:bool,SubscriptionExpiryDate:date,SubscriptionDuration:int,FloatingSeats:int,FloatingLicenseLocation,ReceiptID,Properties,Features,LicenseModel,AffiliateID,FullName,Email,Phone,Fax,Mobile,Company,Address1,Address2,Country,State,Zip,City,IncludeInMailList:bool,Notes,CreatedByAffiliate,MasterActivationCount:int,MaintenancePlanNotification:bool,GenericLicense:bool,UserID:int,ActivationEmail,ActivationFullName") { }
        }

        public partial class qryActivationLogRow : QlmDataRow
        {
            public qryActivationLogRow(DataRowBuilder builder) : base(builder) { }
            public string ActivationKey { get => Get<string>("ActivationKey"); set => Set("ActivationKey", value); }
        }
    }
}

namespace CalneLio.ActivtationLogViewDsTableAdapters
{
    public partial class qryActivationLogTableAdapter : QlmTableAdapter
    {
        public qryActivationLogTableAdapter() : base("qryActivationLog", "ID") { }
        public virtual ActivtationLogViewDs.qryActivationLogDataTable GetTrialLicensesOfComputer(string ComputerID, string ComputerName, string ActivationKey) => GetWith<ActivtationLogViewDs.qryActivationLogDataTable>("WHERE ComputerID = ? AND ComputerName = ? AND ActivationKey <> ? AND LicenseModel = 2", ComputerID, ComputerName, ActivationKey);
        public virtual ActivtationLogViewDs.qryActivationLogDataTable GetTrialLicensesOfComputerID(string ComputerID, string ActivationKey) => GetWith<ActivtationLogViewDs.qryActivationLogDataTable>("WHERE ComputerID = ? AND ActivationKey <> ? AND LicenseModel = 2", ComputerID, ActivationKey);
    }
}
