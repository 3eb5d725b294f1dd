// Written for part 002: the generated piece of LicenseKeysHistoryTableAdapter that holds its connection and commands is missing (the
// Insert/Update/Delete pieces stand beside this file). The connection comes from ZallaTraFactory; the commands follow
// the parameters of those pieces (CalneLio/QlmTypedData.cs, QlmAdapterCommands). '?' parameters.
using System.Data.Common;
using ZallaTra;

namespace CalneLio.LicenseKeysHistoryDsTableAdapters
{
    public partial class LicenseKeysHistoryTableAdapter
    {
        private DbConnection connection;
        private DbDataAdapter adapter;
        private QlmTableAdapter query;

        public DbConnection Connection
        {
            get { return connection ??= ZallaTraFactory.CreateConnection(""); }
            set { connection = value; adapter = null; query = null; }
        }

        public bool ClearBeforeFill { get; set; } = true;

        protected internal DbDataAdapter MainAdapter => adapter ??= QlmAdapterCommands.CreateAdapter(GetType(), "LicenseKeysHistory", "ID", Connection);

        private QlmTableAdapter Query => query ??= new QlmTableAdapter("LicenseKeysHistory", "ID", true) { Connection = Connection };
    
        public virtual int InsertActivationKey(string ActivationKey, string ComputerKey, string ComputerID, int UserID, System.DateTime OrderDate, System.DateTime ActivationDate, System.DateTime LastAccessedDate, System.DateTime CreationDate, int ActivationCount, string OrderID, string AffiliateID, System.DateTime MaintenanceRenewalDate, bool GenericLicense, int ReleaseCount, System.DateTime ReleaseDate, int NumLicenses, int AvailableLicenses, string ComputerName, string ClientVersion, string UserData1, string UserData3, string ReceiptID, int OrderStatus, int ProductID, string MajorVersion, string MinorVersion, bool Disabled, System.DateTime SubscriptionExpiryDate, string IP_Address, int SubscriptionDuration, int LicenseModel, string Features, int FloatingSeats, string FloatingLicenseLocation, string Properties, int ComputerType, System.DateTime? OfflineExpiryDate) =>
            Query.InsertValues("ActivationKey,ComputerKey,ComputerID,UserID,OrderDate,ActivationDate,LastAccessedDate,CreationDate,ActivationCount,OrderID,AffiliateID,MaintenanceRenewalDate,GenericLicense,ReleaseCount,ReleaseDate,NumLicenses,AvailableLicenses,ComputerName,ClientVersion,UserData1,UserData3,ReceiptID,OrderStatus,ProductID,MajorVersion,MinorVersion,Disabled,SubscriptionExpiryDate,IP_Address,SubscriptionDuration,LicenseModel,Features,FloatingSeats,FloatingLicenseLocation,Properties,ComputerType,OfflineExpiryDate", ActivationKey, ComputerKey, ComputerID, UserID, OrderDate, ActivationDate, LastAccessedDate, CreationDate, ActivationCount, OrderID, AffiliateID, MaintenanceRenewalDate, GenericLicense, ReleaseCount, ReleaseDate, NumLicenses, AvailableLicenses, ComputerName, ClientVersion, UserData1, UserData3, ReceiptID, OrderStatus, ProductID, MajorVersion, MinorVersion, Disabled, SubscriptionExpiryDate, IP_Address, SubscriptionDuration, LicenseModel, Features, FloatingSeats, FloatingLicenseLocation, Properties, ComputerType, OfflineExpiryDate);
        public virtual int InsertRow(string ActivationKey, string ComputerKey, string ComputerID, int UserID, int ProductID, string MajorVersion, string MinorVersion, System.DateTime OrderDate, System.DateTime ActivationDate, System.DateTime LastAccessedDate, System.DateTime CreationDate, int ActivationCount, string OrderID, string Comment, System.DateTime MaintenanceRenewalDate, bool GenericLicense, int ReleaseCount, System.DateTime ReleaseDate, int NumLicenses, int AvailableLicenses, string ComputerName, string ClientVersion, bool Disabled, string UserData1, string AffiliateID, string ReceiptID, int OrderStatus, string IP_Address, int SubscriptionDuration, bool MaintenancePlanNotification, System.DateTime SubscriptionExpiryDate, int FloatingSeats, string FloatingLicenseLocation, string Properties, string Features, int LicenseModel, int ComputerType, string BundleID, string LegacyKey, int MaxReleaseCount, int MaxReleasePeriodInDays, int OrganizationID, System.DateTime OfflineExpiryDate) =>
            Query.InsertValues("ActivationKey,ComputerKey,ComputerID,UserID,ProductID,MajorVersion,MinorVersion,OrderDate,ActivationDate,LastAccessedDate,CreationDate,ActivationCount,OrderID,Comment,MaintenanceRenewalDate,GenericLicense,ReleaseCount,ReleaseDate,NumLicenses,AvailableLicenses,ComputerName,ClientVersion,Disabled,UserData1,AffiliateID,ReceiptID,OrderStatus,IP_Address,SubscriptionDuration,MaintenancePlanNotification,SubscriptionExpiryDate,FloatingSeats,FloatingLicenseLocation,Properties,Features,LicenseModel,ComputerType,BundleID,LegacyKey,MaxReleaseCount,MaxReleasePeriodInDays,OrganizationID,OfflineExpiryDate", ActivationKey, ComputerKey, ComputerID, UserID, ProductID, MajorVersion, MinorVersion, OrderDate, ActivationDate, LastAccessedDate, CreationDate, ActivationCount, OrderID, Comment, MaintenanceRenewalDate, GenericLicense, ReleaseCount, ReleaseDate, NumLicenses, AvailableLicenses, ComputerName, ClientVersion, Disabled, UserData1, AffiliateID, ReceiptID, OrderStatus, IP_Address, SubscriptionDuration, MaintenancePlanNotification, SubscriptionExpiryDate, FloatingSeats, FloatingLicenseLocation, Properties, Features, LicenseModel, ComputerType, BundleID, LegacyKey, MaxReleaseCount, MaxReleasePeriodInDays, OrganizationID, OfflineExpiryDate);
        private LicenseKeysHistoryDs.LicenseKeysHistoryDataTable Get(string where, params object[] args) => Query.GetWith<LicenseKeysHistoryDs.LicenseKeysHistoryDataTable>(where, args);
        public virtual int DeleteOneRecord(string ActivationKey, string ComputerID) => Query.Execute("DELETE FROM LicenseKeysHistory WHERE ActivationKey = ? AND ComputerID = ?", ActivationKey, ComputerID);
        public virtual int DeleteRecordByID(int ID) => Query.Execute("DELETE FROM LicenseKeysHistory WHERE ID = ?", ID);
        public virtual LicenseKeysHistoryDs.LicenseKeysHistoryDataTable GetDataByActivationKey(string ActivationKey) => Get("WHERE ActivationKey = ?", ActivationKey);
        public virtual int? GetNumberOfReleasesPerActivationKey(string ActivationKey) => System.Convert.ToInt32(Query.Scalar("SELECT COUNT(*) FROM LicenseKeysHistory WHERE ActivationKey = ? AND ReleaseDate IS NOT NULL", ActivationKey));
        public virtual int? GetNumberOfReleasesPerClient(string ActivationKey, System.DateTime ReleaseDate, string ComputerID) => System.Convert.ToInt32(Query.Scalar("SELECT COUNT(*) FROM LicenseKeysHistory WHERE ActivationKey = ? AND ReleaseDate >= ? AND ComputerID = ?", ActivationKey, ReleaseDate, ComputerID));
        public virtual LicenseKeysHistoryDs.LicenseKeysHistoryDataTable GetReleasedLicenses(string ActivationKey, System.DateTime ReleaseDate) => Get("WHERE ActivationKey = ? AND ReleaseDate >= ? ORDER BY ReleaseDate", ActivationKey, ReleaseDate);
        public virtual LicenseKeysHistoryDs.LicenseKeysHistoryDataTable GetTrialLicensesPerComputerAndProduct(string ComputerID, string ComputerName, int ProductID, string ActivationKey) => Get("WHERE ComputerID = ? AND ComputerName = ? AND ProductID = ? AND ActivationKey <> ? AND LicenseModel = 2", ComputerID, ComputerName, ProductID, ActivationKey);
        public virtual LicenseKeysHistoryDs.LicenseKeysHistoryDataTable GetTrialLicensesPerComputerIDAndProduct(string ComputerID, int ProductID, string ActivationKey) => Get("WHERE ComputerID = ? AND ProductID = ? AND ActivationKey <> ? AND LicenseModel = 2", ComputerID, ProductID, ActivationKey);
        public virtual int InitializeActivationCount() => Query.Execute("UPDATE LicenseKeysHistory SET ActivationCount = 0 WHERE ActivationCount IS NULL");
        public virtual int InitializeAffiliateID() => Query.Execute("UPDATE LicenseKeysHistory SET AffiliateID = '' WHERE AffiliateID IS NULL");
        public virtual int InitializeCreationDate() => Query.Execute("UPDATE LicenseKeysHistory SET CreationDate = OrderDate WHERE CreationDate IS NULL");
        public virtual int InitializeDisabled() => Query.Execute("UPDATE LicenseKeysHistory SET Disabled = 0 WHERE Disabled IS NULL");
        public virtual int InitializeOrderStatus() => Query.Execute("UPDATE LicenseKeysHistory SET OrderStatus = 0 WHERE OrderStatus IS NULL");
        public virtual int ResetMaintenanceRenewal() => Query.Execute("UPDATE LicenseKeysHistory SET MaintenancePlanNotification = 0 WHERE MaintenancePlanNotification IS NULL");
    }
}
