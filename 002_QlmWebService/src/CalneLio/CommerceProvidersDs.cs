// Written for part 002: the typed DataSet CommerceProvidersDs is missing from the code base. Its table CommerceProviders (database table
// CommerceProviders) with the columns and members that its callers use, and its TableAdapter (CalneLio/QlmTypedData.cs).
using System.Data;

namespace CalneLio
{
    public partial class CommerceProvidersDs : DataSet
    {
        public CommerceProvidersDs()
        {
            DataSetName = "CommerceProvidersDs";
            Tables.Add(CommerceProviders = new CommerceProvidersDataTable());
        }

        public CommerceProvidersDataTable CommerceProviders { get; }

        public partial class CommerceProvidersDataTable : QlmDataTable<CommerceProvidersRow>
        {
            public CommerceProvidersDataTable() : base("CommerceProviders", "Name,Class,Dll,User,Pwd,PwdEncrypted:int,Enabled:bool,Url,ApiKey,SharedKey,QlmActivationKey,QlmComputerKey") { }
        }

        public partial class CommerceProvidersRow : QlmDataRow
        {
            public CommerceProvidersRow(DataRowBuilder builder) : base(builder) { }
            public string Name { get => Get<string>("Name"); set => Set("Name", value); }
            public string Class { get => Get<string>("Class"); set => Set("Class", value); }
            public bool IsClassNull() => IsNull("Class");
            public string Dll { get => Get<string>("Dll"); set => Set("Dll", value); }
            public bool IsDllNull() => IsNull("Dll");
            public string User { get => Get<string>("User"); set => Set("User", value); }
            public bool IsUserNull() => IsNull("User");
            public string Pwd { get => Get<string>("Pwd"); set => Set("Pwd", value); }
            public bool IsPwdNull() => IsNull("Pwd");
            public int PwdEncrypted { get => Get<int>("PwdEncrypted"); set => Set("PwdEncrypted", value); }
            public bool IsPwdEncryptedNull() => IsNull("PwdEncrypted");
            public bool Enabled { get => Get<bool>("Enabled"); set => Set("Enabled", value); }
            public bool IsEnabledNull() => IsNull("Enabled");
            public string Url { get => Get<string>("Url"); set => Set("Url", value); }
            public bool IsUrlNull() => IsNull("Url");
            public string ApiKey { get => Get<string>("ApiKey"); set => Set("ApiKey", value); }
            public bool IsApiKeyNull() => IsNull("ApiKey");
            public string SharedKey { get => Get<string>("SharedKey"); set => Set("SharedKey", value); }
            public bool IsSharedKeyNull() => IsNull("SharedKey");
            public string QlmActivationKey { get => Get<string>("QlmActivationKey"); set => Set("QlmActivationKey", value); }
            public bool IsQlmActivationKeyNull() => IsNull("QlmActivationKey");
            public string QlmComputerKey { get => Get<string>("QlmComputerKey"); set => Set("QlmComputerKey", value); }
            public bool IsQlmComputerKeyNull() => IsNull("QlmComputerKey");
        }
    }
}

namespace CalneLio.CommerceProvidersDsTableAdapters
{
    public partial class CommerceProvidersTableAdapter : QlmTableAdapter
    {
        public CommerceProvidersTableAdapter() : base("CommerceProviders", "Name", false) { }
        private const string Columns = "Name,Class,Dll,User,Pwd,PwdEncrypted,Enabled,Url,ApiKey,SharedKey,QlmActivationKey,QlmComputerKey";
        public virtual int AddProvider(string Name, string Class, string Dll, string User, string Pwd, int PwdEncrypted, bool Enabled, string Url, string ApiKey, string SharedKey, string QlmActivationKey, string QlmComputerKey) => InsertValues(Columns, Name, Class, Dll, User, Pwd, PwdEncrypted, Enabled, Url, ApiKey, SharedKey, QlmActivationKey, QlmComputerKey);
        public virtual int Insert(string Name, string Class, string Dll, string User, string Pwd, int PwdEncrypted, bool Enabled, string Url, string ApiKey, string SharedKey, string QlmActivationKey, string QlmComputerKey) => AddProvider(Name, Class, Dll, User, Pwd, PwdEncrypted, Enabled, Url, ApiKey, SharedKey, QlmActivationKey, QlmComputerKey);
        public virtual int DeleteProvider(string Name) => Execute("DELETE FROM CommerceProviders WHERE Name = ?", Name);
        public virtual CommerceProvidersDs.CommerceProvidersDataTable GetAllProviders() => GetWith<CommerceProvidersDs.CommerceProvidersDataTable>("ORDER BY Name");
        public virtual CommerceProvidersDs.CommerceProvidersDataTable GetProvider(string Name) => GetWith<CommerceProvidersDs.CommerceProvidersDataTable>("WHERE Name = ?", Name);
        public virtual int UpdateCommerceProvider(string Class, string Dll, string User, string Pwd, int PwdEncrypted, bool Enabled, string Url, string ApiKey, string SharedKey, string Name) =>
            Execute("UPDATE CommerceProviders SET Class = ?, Dll = ?, User = ?, Pwd = ?, PwdEncrypted = ?, Enabled = ?, Url = ?, ApiKey = ?, SharedKey = ? WHERE Name = ?", Class, Dll, User, Pwd, PwdEncrypted, Enabled, Url, ApiKey, SharedKey, Name);
        public virtual int UpdateDll(string Dll, string OldDll) => Execute("UPDATE CommerceProviders SET Dll = ? WHERE Dll = ?", Dll, OldDll);
        public virtual int UpdateQlmLicenseKeys(string QlmActivationKey, string QlmComputerKey, string Name) => Execute("UPDATE CommerceProviders SET QlmActivationKey = ?, QlmComputerKey = ? WHERE Name = ?", QlmActivationKey, QlmComputerKey, Name);
    }
}
