// Written for part 002: the generated piece of LicenseKeysTableAdapter that holds its connection and commands is missing
// (the other pieces stand beside this file). The connection comes from ZallaTraFactory; CommandCollection holds the
// queries at the indexes the Fill/GetData pieces use; the other queries are those its callers use. '?' parameters.
using System;
using System.Data;
using System.Data.Common;
using ZallaTra;

namespace CalneLio.LicenseKeysDsTableAdapters
{
    public partial class LicenseKeysTableAdapter
    {
        private DbConnection connection;
        private DbDataAdapter dataAdapter;
        private DbCommand[] commandCollection;
        private QlmTableAdapter query;

        public DbConnection Connection
        {
            get { return connection ??= ZallaTraFactory.CreateConnection(""); }
            set { connection = value; dataAdapter = null; commandCollection = null; query = null; }
        }

        public bool ClearBeforeFill { get; set; } = true;

        protected internal DbDataAdapter DataAdapter =>
            dataAdapter ??= QlmAdapterCommands.CreateAdapter(GetType(), "LicenseKeys", "ID", Connection);

        private QlmTableAdapter Query => query ??= new QlmTableAdapter("LicenseKeys", "ID") { Connection = Connection };

        private const string Sel = "SELECT * FROM LicenseKeys WHERE ";

        protected DbCommand[] CommandCollection
        {
            get
            {
                if (commandCollection == null)
                {
                    DbCommand[] c = new DbCommand[34];
                    DbCommand Q(string sql, int parameters) => QlmAdapterCommands.Create(Connection, sql, parameters);
                    c[0] = Q("SELECT * FROM LicenseKeys", 0);
                    c[10] = Q(Sel + "ActivationKey = ?", 1);
                    c[11] = Q(Sel + "ActivationKey = ?", 1);
                    c[12] = Q(Sel + "ComputerKey = ? AND ComputerID = ?", 2);
                    c[13] = Q(Sel + "LegacyKey = ?", 1);
                    c[14] = Q(Sel + "UserData1 = ?", 1);
                    c[16] = Q(Sel + "OrderID = ?", 1);
                    c[17] = Q(Sel + "ReceiptID = ?", 1);
                    c[18] = Q(Sel + "1 = 0", 0);
                    c[19] = Q(Sel + "LicenseModel = 2 AND SubscriptionExpiryDate < ? AND OrderDate >= ? AND OrderDate <= ? AND NumLicenses <= 1", 3);
                    c[21] = Q(Sel + "UserID = ? AND ProductID = ? AND Disabled = 0 AND (SubscriptionExpiryDate IS NULL OR SubscriptionExpiryDate > ? OR SubscriptionExpiryDate = ?)", 4);
                    c[22] = Q(Sel + "ActivationKey = ?", 1);
                    c[23] = Q(Sel + "OrganizationID = ? AND ProductID = ? AND Disabled = 0 AND (SubscriptionExpiryDate IS NULL OR SubscriptionExpiryDate > ?)", 3);
                    c[24] = Q("SELECT ID, ActivationKey, MaintenanceRenewalDate FROM LicenseKeys WHERE ActivationKey = ?", 1);
                    c[25] = Q("SELECT ID, ActivationKey, MaintenanceRenewalDate FROM LicenseKeys WHERE ComputerKey = ?", 1);
                    c[26] = Q(Sel + "OrderDate >= ? AND OrderDate <= ? AND LicenseModel = ? AND (ActivationCount IS NULL OR ActivationCount = 0)", 3);
                    c[28] = Q("SELECT ID, ActivationKey, Properties, ProductID, MajorVersion, MinorVersion FROM LicenseKeys WHERE ActivationKey = ?", 1);
                    c[29] = Q(Sel + "Disabled <> 0 AND OrderDate >= ? AND OrderDate <= ? AND NumLicenses <= 1", 2);
                    c[30] = Q("SELECT ID, ActivationKey, SubscriptionExpiryDate FROM LicenseKeys WHERE ActivationKey = ?", 1);
                    c[31] = Q("SELECT ID, ActivationKey, SubscriptionExpiryDate FROM LicenseKeys WHERE ComputerKey = ?", 1);
                    c[32] = Q(Sel + "ComputerID = ? AND ComputerName = ? AND ProductID = ? AND ActivationKey <> ? AND LicenseModel = 2", 4);
                    c[33] = Q(Sel + "ComputerID = ? AND ProductID = ? AND ActivationKey <> ? AND LicenseModel = 2", 3);
                    commandCollection = c;
                }
                return commandCollection;
            }
        }

        private int Exec(string sql, params object[] args) => Query.Execute(sql, args);

        public virtual int? ActivationKeyExists(string ActivationKey) =>
            Convert.ToInt32(Query.Scalar("SELECT COUNT(*) FROM LicenseKeys WHERE ActivationKey = ?", ActivationKey));

        public virtual int? GetFastCountSQL() => Convert.ToInt32(Query.Scalar("SELECT COUNT(*) FROM LicenseKeys"));

        public virtual int? GetNonInstalledOrdersCount(DateTime MinOrderDate, DateTime MaxOrderDate, int LicenseModel) =>
            Convert.ToInt32(Query.Scalar("SELECT COUNT(*) FROM LicenseKeys WHERE OrderDate >= ? AND OrderDate <= ? AND LicenseModel = ? AND (ActivationCount IS NULL OR ActivationCount = 0) AND (AvailableLicenses IS NULL OR NumLicenses IS NULL OR AvailableLicenses >= NumLicenses)", MinOrderDate, MaxOrderDate, LicenseModel));

        public virtual int ActivateOneLicense(string ComputerKey, string ComputerID, string ComputerName, int ActivationCount, int AvailableLicenses, int UserID, string AffiliateID, DateTime LastAccessedDate, DateTime ActivationDate, string IP_Address, int ComputerType, int MajorVersion, int MinorVersion, string ClientVersion, string ActivationKey) =>
            Exec("UPDATE LicenseKeys SET ComputerKey = ?, ComputerID = ?, ComputerName = ?, ActivationCount = ?, AvailableLicenses = ?, UserID = ?, AffiliateID = ?, ActivationDate = ?, LastAccessedDate = ?, IP_Address = ?, ComputerType = ?, MajorVersion = ?, MinorVersion = ?, ClientVersion = ?, OfflineExpiryDate = NULL WHERE ActivationKey = ?",
                ComputerKey, ComputerID, ComputerName, ActivationCount, AvailableLicenses, UserID, AffiliateID, ActivationDate, LastAccessedDate, IP_Address, ComputerType, MajorVersion, MinorVersion, ClientVersion, ActivationKey);

        public virtual int ActivateOneLicenseWithUserData(string ComputerKey, string ComputerID, string ComputerName, int ActivationCount, int AvailableLicenses, int UserID, string UserData1, string AffiliateID, DateTime LastAccessedDate, DateTime ActivationDate, string IP_Address, int ComputerType, int MajorVersion, int MinorVersion, string ClientVersion, string ActivationKey) =>
            ActivateOneLicenseWithUserData(ComputerKey, ComputerID, ComputerName, ActivationCount, AvailableLicenses, UserID, UserData1, AffiliateID, LastAccessedDate, ActivationDate, IP_Address, ComputerType, MajorVersion.ToString(), MinorVersion.ToString(), ClientVersion, ActivationKey);
        public virtual int ActivateOneLicenseWithUserData(string ComputerKey, string ComputerID, string ComputerName, int ActivationCount, int AvailableLicenses, int UserID, string UserData1, string AffiliateID, DateTime LastAccessedDate, DateTime ActivationDate, string IP_Address, int ComputerType, string MajorVersion, string MinorVersion, string ClientVersion, string ActivationKey) =>
            Exec("UPDATE LicenseKeys SET ComputerKey = ?, ComputerID = ?, ComputerName = ?, ActivationCount = ?, AvailableLicenses = ?, UserID = ?, UserData1 = ?, AffiliateID = ?, ActivationDate = ?, LastAccessedDate = ?, IP_Address = ?, ComputerType = ?, MajorVersion = ?, MinorVersion = ?, ClientVersion = ?, OfflineExpiryDate = NULL WHERE ActivationKey = ?",
                ComputerKey, ComputerID, ComputerName, ActivationCount, AvailableLicenses, UserID, UserData1, AffiliateID, ActivationDate, LastAccessedDate, IP_Address, ComputerType, MajorVersion, MinorVersion, ClientVersion, ActivationKey);

        public virtual int UpdateActivationInfo(int ActivationCount, int AvailableLicenses, DateTime ActivationDate, DateTime LastAccessedDate, int UserID, int MajorVersion, int MinorVersion, string ActivationKey) =>
            Exec("UPDATE LicenseKeys SET ActivationCount = ?, AvailableLicenses = ?, ActivationDate = ?, LastAccessedDate = ?, UserID = ?, MajorVersion = ?, MinorVersion = ? WHERE ActivationKey = ?",
                ActivationCount, AvailableLicenses, ActivationDate, LastAccessedDate, UserID, MajorVersion, MinorVersion, ActivationKey);

        public virtual int UpdateActivationTimestampForMAK(int ActivationCount, DateTime ActivationDate, DateTime LastAccessedDate, string ActivationKey) =>
            Exec("UPDATE LicenseKeys SET ActivationCount = ?, ActivationDate = ?, LastAccessedDate = ? WHERE ActivationKey = ?", ActivationCount, ActivationDate, LastAccessedDate, ActivationKey);

        public virtual int UpdateActivationTimestampForSAK(int ActivationCount, DateTime ActivationDate, DateTime LastAccessedDate, string IP_Address, string ClientVersion, string ComputerName, string ActivationKey) =>
            Exec("UPDATE LicenseKeys SET ActivationCount = ?, ActivationDate = ?, LastAccessedDate = ?, IP_Address = ?, ClientVersion = ?, ComputerName = ?, OfflineExpiryDate = NULL WHERE ActivationKey = ?",
                ActivationCount, ActivationDate, LastAccessedDate, IP_Address, ClientVersion, ComputerName, ActivationKey);

        public virtual int UpdateActivationKey(string ActivationKey, int? ProductID, int? MajorVersion, int? MinorVersion, DateTime? LastAccessedDate, string Comment, long OrderStatus, string Features, int NumLicenses, int AvailableLicenses, DateTime? SubscriptionExpiryDate, int SubscriptionDuration, string UserData1, long LicenseModel, bool Disabled, string AffiliateID, int FloatingSeats, string Original_ActivationKey) =>
            Exec("UPDATE LicenseKeys SET ActivationKey = ?, ProductID = ?, MajorVersion = ?, MinorVersion = ?, LastAccessedDate = ?, Comment = ?, OrderStatus = ?, Features = ?, NumLicenses = ?, AvailableLicenses = ?, SubscriptionExpiryDate = ?, SubscriptionDuration = ?, UserData1 = ?, LicenseModel = ?, Disabled = ?, AffiliateID = ?, FloatingSeats = ? WHERE ActivationKey = ?",
                ActivationKey, ProductID, MajorVersion, MinorVersion, LastAccessedDate, Comment, OrderStatus, Features, NumLicenses, AvailableLicenses, SubscriptionExpiryDate, SubscriptionDuration, UserData1, LicenseModel, Disabled, AffiliateID, FloatingSeats, Original_ActivationKey);

        public virtual int AssociateUserToLicense(int UserID, string ActivationKey) =>
            Exec("UPDATE LicenseKeys SET UserID = ? WHERE ActivationKey = ?", UserID, ActivationKey);

        public virtual int ClearActivation(DateTime? LastAccessedDate, int? AvailableLicenses, string ActivationKey) =>
            Exec("UPDATE LicenseKeys SET ComputerID = NULL, ComputerName = NULL, ActivationDate = NULL, ActivationCount = 0, LastAccessedDate = ?, AvailableLicenses = ? WHERE ActivationKey = ?", LastAccessedDate, AvailableLicenses, ActivationKey);

        public virtual int ClearExpiryCriteria(DateTime LastAccessedDate, string ActivationKey) =>
            Exec("UPDATE LicenseKeys SET SubscriptionExpiryDate = NULL, SubscriptionDuration = NULL, LastAccessedDate = ? WHERE ActivationKey = ?", LastAccessedDate, ActivationKey);

        public virtual int ClearMaintenancePlan(DateTime LastAccessedDate, string ActivationKey) =>
            Exec("UPDATE LicenseKeys SET MaintenanceRenewalDate = NULL, LastAccessedDate = ? WHERE ActivationKey = ?", LastAccessedDate, ActivationKey);

        public virtual int DecrementReleaseCount(string ActivationKey) =>
            Exec("UPDATE LicenseKeys SET ReleaseCount = ReleaseCount - 1 WHERE ActivationKey = ? AND ReleaseCount > 0", ActivationKey);

        public virtual int InitializeActivationCount() => Exec("UPDATE LicenseKeys SET ActivationCount = 0 WHERE ActivationCount IS NULL");
        public virtual int InitializeAffiliateID() => Exec("UPDATE LicenseKeys SET AffiliateID = '' WHERE AffiliateID IS NULL");
        public virtual int InitializeCreationDate() => Exec("UPDATE LicenseKeys SET CreationDate = OrderDate WHERE CreationDate IS NULL");
        public virtual int InitializeDisabled() => Exec("UPDATE LicenseKeys SET Disabled = 0 WHERE Disabled IS NULL");
        public virtual int InitializeOrderStatus() => Exec("UPDATE LicenseKeys SET OrderStatus = 0 WHERE OrderStatus IS NULL");
        public virtual int ResetMaintenanceRenewal() => Exec("UPDATE LicenseKeys SET MaintenancePlanNotification = 0 WHERE MaintenancePlanNotification IS NULL");

        public virtual int ReleaseLicenseKey(DateTime ReleaseDate, int ReleaseCount, DateTime LastAccessedDate, int AvailableLicenses, string ActivationKey) =>
            Exec("UPDATE LicenseKeys SET ComputerKey = NULL, ComputerID = NULL, ComputerName = NULL, ActivationCount = 0, ReleaseDate = ?, ReleaseCount = ?, LastAccessedDate = ?, AvailableLicenses = ?, OrderStatus = 8 WHERE ActivationKey = ?",
                ReleaseDate, ReleaseCount, LastAccessedDate, AvailableLicenses, ActivationKey);

        public virtual int ReleaseLicenseKeyInstance(DateTime ReleaseDate, int ReleaseCount, DateTime LastAccessedDate, int ActivationCount, string ActivationKey) =>
            Exec("UPDATE LicenseKeys SET ReleaseDate = ?, ReleaseCount = ?, LastAccessedDate = ?, ActivationCount = ?, OrderStatus = 8 WHERE ActivationKey = ?", ReleaseDate, ReleaseCount, LastAccessedDate, ActivationCount, ActivationKey);

        public virtual int ReleaseMultipleActivationsLicenseKey(DateTime ReleaseDate, int ReleaseCount, DateTime LastAccessedDate, int AvailableLicenses, int ActivationCount, string ActivationKey) =>
            Exec("UPDATE LicenseKeys SET ReleaseDate = ?, ReleaseCount = ?, LastAccessedDate = ?, AvailableLicenses = ?, ActivationCount = ?, OrderStatus = 8 WHERE ActivationKey = ?",
                ReleaseDate, ReleaseCount, LastAccessedDate, AvailableLicenses, ActivationCount, ActivationKey);

        public virtual int RevokeLicense(bool Disabled, DateTime LastAccessedDate, string ActivationKey) =>
            Exec("UPDATE LicenseKeys SET Disabled = ?, LastAccessedDate = ? WHERE ActivationKey = ?", Disabled, LastAccessedDate, ActivationKey);

        public virtual int RevokeLicenseByOrderID(bool Disabled, DateTime LastAccessedDate, string OrderID) =>
            Exec("UPDATE LicenseKeys SET Disabled = ?, LastAccessedDate = ? WHERE OrderID = ?", Disabled, LastAccessedDate, OrderID);

        public virtual int RevokeLicenseBySubscriptionID(bool Disabled, DateTime LastAccessedDate, string ReceiptID) =>
            Exec("UPDATE LicenseKeys SET Disabled = ?, LastAccessedDate = ? WHERE ReceiptID = ?", Disabled, LastAccessedDate, ReceiptID);

        public virtual int SetFloatingLicenseLocation(string FloatingLicenseLocation, string ActivationKey) =>
            Exec("UPDATE LicenseKeys SET FloatingLicenseLocation = ? WHERE ActivationKey = ?", FloatingLicenseLocation, ActivationKey);

        public virtual int SetOfflineExpiryDate(DateTime OfflineExpiryDate, DateTime LastAccessedDate, string ActivationKey) =>
            Exec("UPDATE LicenseKeys SET OfflineExpiryDate = ?, LastAccessedDate = ? WHERE ActivationKey = ?", OfflineExpiryDate, LastAccessedDate, ActivationKey);

        public virtual int SetProductProperties(string Properties, string ActivationKey) =>
            Exec("UPDATE LicenseKeys SET Properties = ? WHERE ActivationKey = ?", Properties, ActivationKey);

        public virtual int UpdateProductProperties(string Properties, string ActivationKey) => SetProductProperties(Properties, ActivationKey);

        public virtual int SetUserData(string UserData1, string ActivationKey) =>
            Exec("UPDATE LicenseKeys SET UserData1 = ? WHERE ActivationKey = ?", UserData1, ActivationKey);

        public virtual int UpdateAvailableLicenses(int? AvailableLicenses, string ActivationKey) =>
            Exec("UPDATE LicenseKeys SET AvailableLicenses = ? WHERE ActivationKey = ?", AvailableLicenses, ActivationKey);

        public virtual int UpdateComputerKey(string ComputerKey, DateTime ActivationDate, DateTime LastAccessedDate, string ActivationKey) =>
            Exec("UPDATE LicenseKeys SET ComputerKey = ?, ActivationDate = ?, LastAccessedDate = ? WHERE ActivationKey = ?", ComputerKey, ActivationDate, LastAccessedDate, ActivationKey);

        public virtual int UpdateComputerName(string ComputerName, DateTime LastAccessedDate, string ActivationKey) =>
            Exec("UPDATE LicenseKeys SET ComputerName = ?, LastAccessedDate = ? WHERE ActivationKey = ?", ComputerName, LastAccessedDate, ActivationKey);

        public virtual int UpdateCustomer(int NewUserID, int UserID) =>
            Exec("UPDATE LicenseKeys SET UserID = ? WHERE UserID = ?", NewUserID, UserID);

        public virtual int UpdateLastAccessedDate(DateTime LastAccessedDate, string ActivationKey) =>
            Exec("UPDATE LicenseKeys SET LastAccessedDate = ? WHERE ActivationKey = ?", LastAccessedDate, ActivationKey);

        public virtual int UpdateLicenseFromAnalytics(DateTime LastAccessedDate, string ClientVersion, string ActivationKey) =>
            Exec("UPDATE LicenseKeys SET LastAccessedDate = ?, ClientVersion = ? WHERE ActivationKey = ?", LastAccessedDate, ClientVersion, ActivationKey);

        public virtual int UpdateMaintenancePlan(DateTime LastAccessedDate, DateTime MaintenanceRenewalDate, string ActivationKey) =>
            Exec("UPDATE LicenseKeys SET LastAccessedDate = ?, MaintenanceRenewalDate = ? WHERE ActivationKey = ?", LastAccessedDate, MaintenanceRenewalDate, ActivationKey);

        public virtual int SetMaintenanceRenewalDate(DateTime MaintenanceRenewalDate, string ActivationKey) =>
            Exec("UPDATE LicenseKeys SET MaintenanceRenewalDate = ? WHERE ActivationKey = ?", MaintenanceRenewalDate, ActivationKey);

        public virtual int UpdateMaintenancePlanAndReceipt(DateTime LastAccessedDate, DateTime MaintenanceRenewalDate, string ReceiptID, string ActivationKey) =>
            Exec("UPDATE LicenseKeys SET LastAccessedDate = ?, MaintenanceRenewalDate = ?, ReceiptID = ? WHERE ActivationKey = ?", LastAccessedDate, MaintenanceRenewalDate, ReceiptID, ActivationKey);

        public virtual int UpdateMaintenancePlanNotification(bool MaintenancePlanNotification, string ActivationKey) =>
            Exec("UPDATE LicenseKeys SET MaintenancePlanNotification = ? WHERE ActivationKey = ?", MaintenancePlanNotification, ActivationKey);

        public virtual int UpdateMaintenancePlanOnActivation(DateTime ActivationDate, DateTime MaintenanceRenewalDate, int OrderStatus, bool MaintenancePlanNotification, string ActivationKey) =>
            Exec("UPDATE LicenseKeys SET ActivationDate = ?, MaintenanceRenewalDate = ?, OrderStatus = ?, MaintenancePlanNotification = ? WHERE ActivationKey = ?",
                ActivationDate, MaintenanceRenewalDate, OrderStatus, MaintenancePlanNotification, ActivationKey);

        public virtual int UpdateMaxReleaseInfo(int MaxReleaseCount, int MaxReleasePeriodInDays, string ActivationKey) =>
            Exec("UPDATE LicenseKeys SET MaxReleaseCount = ?, MaxReleasePeriodInDays = ? WHERE ActivationKey = ?", MaxReleaseCount, MaxReleasePeriodInDays, ActivationKey);

        public virtual int UpdateOrderStatus(int OrderStatus, string OrderID) =>
            Exec("UPDATE LicenseKeys SET OrderStatus = ? WHERE OrderID = ?", OrderStatus, OrderID);

        public virtual int UpdateSubscriptionAndMPExpiryDates(DateTime SubscriptionExpiryDate, DateTime MaintenanceRenewalDate, DateTime LastAccessedDate, string ActivationKey) =>
            Exec("UPDATE LicenseKeys SET SubscriptionExpiryDate = ?, MaintenanceRenewalDate = ?, LastAccessedDate = ? WHERE ActivationKey = ?", SubscriptionExpiryDate, MaintenanceRenewalDate, LastAccessedDate, ActivationKey);

        public virtual int UpdateSubscriptionDuration(int SubscriptionDuration, DateTime LastAccessedDate, string ActivationKey) =>
            Exec("UPDATE LicenseKeys SET SubscriptionDuration = ?, LastAccessedDate = ? WHERE ActivationKey = ?", SubscriptionDuration, LastAccessedDate, ActivationKey);

        public virtual int UpdateSubscriptionExpiryDate(DateTime SubscriptionExpiryDate, DateTime LastAccessedDate, string ActivationKey) =>
            Exec("UPDATE LicenseKeys SET SubscriptionExpiryDate = ?, LastAccessedDate = ? WHERE ActivationKey = ?", SubscriptionExpiryDate, LastAccessedDate, ActivationKey);
    }
}
