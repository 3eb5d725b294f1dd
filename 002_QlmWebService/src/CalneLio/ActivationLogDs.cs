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
    }
}
