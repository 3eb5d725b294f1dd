// Written for part 002: the typed DataSet ActivationLogDs is missing from the code base. Its table ActivationLog (database table
// ActivationLog) with the columns and members that its callers use, and its TableAdapter (CalneLio/QlmTypedData.cs).
using System.Data;

namespace CalneLio
{
    public partial class ActivationLogDs : DataSet
    {
        public ActivationLogDs()
        {
            DataSetName = "ActivationLogDs";
            Tables.Add(ActivationLog = new ActivationLogDataTable());
        }

        public ActivationLogDataTable ActivationLog { get; }

        public partial class ActivationLogDataTable : QlmDataTable<ActivationLogRow>
        {
            public ActivationLogDataTable() : base("ActivationLog", "ID:int,ActivationKey,ComputerKey,ComputerName,ComputerID,ActivationDate:date,LastAccessedDate:date,ActivationCount:int,UserData1,IP_Address,ComputerType:int,PrivacyConsent:bool,PrivacyConsentLastUpdate:date,ClientVersion,UserID:int,OfflineExpiryDate:date") { }
        }

        public partial class ActivationLogRow : QlmDataRow
        {
            public ActivationLogRow(DataRowBuilder builder) : base(builder) { }
            public int ID { get => Get<int>("ID"); set => Set("ID", value); }
            public string ActivationKey { get => Get<string>("ActivationKey"); set => Set("ActivationKey", value); }
            public bool IsActivationKeyNull() => IsNull("ActivationKey");
            public string ComputerKey { get => Get<string>("ComputerKey"); set => Set("ComputerKey", value); }
            public bool IsComputerKeyNull() => IsNull("ComputerKey");
            public string ComputerName { get => Get<string>("ComputerName"); set => Set("ComputerName", value); }
            public bool IsComputerNameNull() => IsNull("ComputerName");
            public string ComputerID { get => Get<string>("ComputerID"); set => Set("ComputerID", value); }
            public bool IsComputerIDNull() => IsNull("ComputerID");
            public System.DateTime ActivationDate { get => Get<System.DateTime>("ActivationDate"); set => Set("ActivationDate", value); }
            public bool IsActivationDateNull() => IsNull("ActivationDate");
            public System.DateTime LastAccessedDate { get => Get<System.DateTime>("LastAccessedDate"); set => Set("LastAccessedDate", value); }
            public int ActivationCount { get => Get<int>("ActivationCount"); set => Set("ActivationCount", value); }
            public string UserData1 { get => Get<string>("UserData1"); set => Set("UserData1", value); }
            public bool IsUserData1Null() => IsNull("UserData1");
            public string IP_Address { get => Get<string>("IP_Address"); set => Set("IP_Address", value); }
            public bool IsIP_AddressNull() => IsNull("IP_Address");
            public int ComputerType { get => Get<int>("ComputerType"); set => Set("ComputerType", value); }
            public bool IsComputerTypeNull() => IsNull("ComputerType");
            public string ClientVersion { get => Get<string>("ClientVersion"); set => Set("ClientVersion", value); }
            public bool IsClientVersionNull() => IsNull("ClientVersion");
            public int UserID { get => Get<int>("UserID"); set => Set("UserID", value); }
            public bool IsUserIDNull() => IsNull("UserID");
            public System.DateTime OfflineExpiryDate { get => Get<System.DateTime>("OfflineExpiryDate"); set => Set("OfflineExpiryDate", value); }
            public bool IsOfflineExpiryDateNull() => IsNull("OfflineExpiryDate");
        }
    }
}

namespace CalneLio.ActivationLogDsTableAdapters
{
    public partial class ActivationLogTableAdapter : QlmTableAdapter
    {
        public ActivationLogTableAdapter() : base("ActivationLog", "ID") { }
        private const string ByClient = " WHERE ActivationKey = ? AND ComputerID = ?";
        public virtual int DeleteByActivationKey(string ActivationKey) => Execute("DELETE FROM ActivationLog WHERE ActivationKey = ?", ActivationKey);
        public virtual int DeleteByID(int ID) => Execute("DELETE FROM ActivationLog WHERE ID = ?", ID);
        public virtual int DeleteDuplicateEntries(string ActivationKey, string ComputerKey, string ComputerID, int ID) => Execute("DELETE FROM ActivationLog WHERE ActivationKey = ? AND ComputerKey = ? AND ComputerID = ? AND ID <> ?", ActivationKey, ComputerKey, ComputerID, ID);
        public virtual ActivationLogDs.ActivationLogDataTable FindDuplicateEntries(string ActivationKey) => GetWith<ActivationLogDs.ActivationLogDataTable>("SELECT a.* FROM ActivationLog a WHERE a.ActivationKey = ? AND (SELECT COUNT(*) FROM ActivationLog b WHERE b.ActivationKey = a.ActivationKey AND b.ComputerID = a.ComputerID AND b.ComputerKey = a.ComputerKey) > 1 ORDER BY a.ID", ActivationKey);
        public virtual ActivationLogDs.ActivationLogDataTable GetActivationLogInfo(string ActivationKey, string ComputerID) => GetWith<ActivationLogDs.ActivationLogDataTable>(ByClient, ActivationKey, ComputerID);
        public virtual ActivationLogDs.ActivationLogDataTable GetActivationLogInfoEx(string ActivationKey, string ComputerID, string ComputerKey) => GetWith<ActivationLogDs.ActivationLogDataTable>(ByClient + " AND ComputerKey = ?", ActivationKey, ComputerID, ComputerKey);
        public virtual ActivationLogDs.ActivationLogDataTable GetDataByActivationKey(string ActivationKey) => GetWith<ActivationLogDs.ActivationLogDataTable>("WHERE ActivationKey = ?", ActivationKey);
        public virtual int InsertActivationKey(string ActivationKey, string ComputerKey, string ComputerName, string ComputerID, System.DateTime ActivationDate, System.DateTime LastAccessedDate, int ActivationCount, string IP_Address, int ComputerType, bool PrivacyConsent, System.DateTime? PrivacyConsentLastUpdate, string ClientVersion, int UserID) =>
            InsertValues("ActivationKey,ComputerKey,ComputerName,ComputerID,ActivationDate,LastAccessedDate,ActivationCount,IP_Address,ComputerType,PrivacyConsent,PrivacyConsentLastUpdate,ClientVersion,UserID", ActivationKey, ComputerKey, ComputerName, ComputerID, ActivationDate, LastAccessedDate, ActivationCount, IP_Address, ComputerType, PrivacyConsent, PrivacyConsentLastUpdate, ClientVersion, UserID);
        public virtual int InsertActivationKeyWithUserData(string ActivationKey, string ComputerKey, string ComputerName, string ComputerID, System.DateTime ActivationDate, System.DateTime LastAccessedDate, int ActivationCount, string UserData1, string IP_Address, int ComputerType, bool PrivacyConsent, System.DateTime? PrivacyConsentLastUpdate, string ClientVersion, int UserID) =>
            InsertValues("ActivationKey,ComputerKey,ComputerName,ComputerID,ActivationDate,LastAccessedDate,ActivationCount,UserData1,IP_Address,ComputerType,PrivacyConsent,PrivacyConsentLastUpdate,ClientVersion,UserID", ActivationKey, ComputerKey, ComputerName, ComputerID, ActivationDate, LastAccessedDate, ActivationCount, UserData1, IP_Address, ComputerType, PrivacyConsent, PrivacyConsentLastUpdate, ClientVersion, UserID);
        public virtual int ReleaseLicenseKeyFromActivationLog(string ActivationKey, string ComputerID, string ComputerKey) => Execute("DELETE FROM ActivationLog" + ByClient + " AND ComputerKey = ?", ActivationKey, ComputerID, ComputerKey);
        public virtual int ReleaseLicenseKeyInstance(System.DateTime LastAccessedDate, int ActivationCount, string ActivationKey, string ComputerID, string ComputerKey) => Execute("UPDATE ActivationLog SET LastAccessedDate = ?, ActivationCount = ?" + ByClient + " AND ComputerKey = ?", LastAccessedDate, ActivationCount, ActivationKey, ComputerID, ComputerKey);
        public virtual int SetOfflineExpiryDate(System.DateTime OfflineExpiryDate, System.DateTime LastAccessedDate, string ActivationKey, string ComputerID) => Execute("UPDATE ActivationLog SET OfflineExpiryDate = ?, LastAccessedDate = ?" + ByClient, OfflineExpiryDate, LastAccessedDate, ActivationKey, ComputerID);
        public virtual int UpdateActivationLogFromAnalytics(System.DateTime LastAccessedDate, string ClientVersion, string ActivationKey, string ComputerKey, string ComputerID) => Execute("UPDATE ActivationLog SET LastAccessedDate = ?, ClientVersion = ? WHERE ActivationKey = ? AND ComputerKey = ? AND ComputerID = ?", LastAccessedDate, ClientVersion, ActivationKey, ComputerKey, ComputerID);
        public virtual int UpdateActivationLogTimestamp(System.DateTime LastAccessedDate, System.DateTime? ActivationDate, int ActivationCount, string IP_Address, string ClientVersion, string ComputerName, string ActivationKey, string ComputerID, string ComputerKey) =>
            Execute("UPDATE ActivationLog SET LastAccessedDate = ?, ActivationDate = ?, ActivationCount = ?, IP_Address = ?, ClientVersion = ?, ComputerName = ?" + ByClient + " AND ComputerKey = ?", LastAccessedDate, ActivationDate, ActivationCount, IP_Address, ClientVersion, ComputerName, ActivationKey, ComputerID, ComputerKey);
        public virtual int UpdateActivationLogUserData(string UserData1, string ActivationKey, string ComputerID) => Execute("UPDATE ActivationLog SET UserData1 = ?" + ByClient, UserData1, ActivationKey, ComputerID);
        public virtual int UpdateComputerKey(string ComputerKey, System.DateTime LastAccessedDate, string ActivationKey, string ComputerID) => Execute("UPDATE ActivationLog SET ComputerKey = ?, LastAccessedDate = ?" + ByClient, ComputerKey, LastAccessedDate, ActivationKey, ComputerID);
        public virtual int UpdateComputerName(string ComputerName, System.DateTime LastAccessedDate, string ActivationKey, string ComputerID) => Execute("UPDATE ActivationLog SET ComputerName = ?, LastAccessedDate = ?" + ByClient, ComputerName, LastAccessedDate, ActivationKey, ComputerID);
        public virtual int UpdateLastAccessedDate(System.DateTime LastAccessedDate, string IP_Address, string ActivationKey, string ComputerID) => Execute("UPDATE ActivationLog SET LastAccessedDate = ?, IP_Address = ?" + ByClient, LastAccessedDate, IP_Address, ActivationKey, ComputerID);
        public virtual ActivationLogDs.ActivationLogDataTable GetActivationKeyFromComputerKey(string ComputerKey, string ComputerID) => GetWith<ActivationLogDs.ActivationLogDataTable>("WHERE ComputerKey = ? AND ComputerID = ?", ComputerKey, ComputerID);
        public virtual int UpdateActivationLogInfo(System.DateTime LastAccessedDate, int ActivationCount, string ComputerKey, string UserData1, string IP_Address, int ComputerType, string ClientVersion, int UserID, string ActivationKey, string ComputerID) =>
            Execute("UPDATE ActivationLog SET LastAccessedDate = ?, ActivationCount = ?, ComputerKey = ?, UserData1 = ?, IP_Address = ?, ComputerType = ?, ClientVersion = ?, UserID = ?" + ByClient, LastAccessedDate, ActivationCount, ComputerKey, UserData1, IP_Address, ComputerType, ClientVersion, UserID, ActivationKey, ComputerID);
        public virtual int UpdateActivationLogInfoWithPrivacy(System.DateTime LastAccessedDate, int ActivationCount, string ComputerKey, string UserData1, string IP_Address, int ComputerType, bool PrivacyConsent, System.DateTime PrivacyConsentLastUpdate, string ClientVersion, int UserID, string ActivationKey, string ComputerID) =>
            Execute("UPDATE ActivationLog SET LastAccessedDate = ?, ActivationCount = ?, ComputerKey = ?, UserData1 = ?, IP_Address = ?, ComputerType = ?, PrivacyConsent = ?, PrivacyConsentLastUpdate = ?, ClientVersion = ?, UserID = ?" + ByClient, LastAccessedDate, ActivationCount, ComputerKey, UserData1, IP_Address, ComputerType, PrivacyConsent, PrivacyConsentLastUpdate, ClientVersion, UserID, ActivationKey, ComputerID);
    }
}
