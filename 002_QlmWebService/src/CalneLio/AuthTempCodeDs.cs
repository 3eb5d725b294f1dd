// Written for part 002: the typed DataSet AuthTempCodeDs is missing from the code base. Its table AuthTempCodes (database table
// AuthTempCodes) with the columns and members that its callers use, and its TableAdapter (CalneLio/QlmTypedData.cs).
using System.Data;

namespace CalneLio
{
    public partial class AuthTempCodeDs : DataSet
    {
        public AuthTempCodeDs()
        {
            DataSetName = "AuthTempCodeDs";
            Tables.Add(AuthTempCodes = new AuthTempCodesDataTable());
        }

        public AuthTempCodesDataTable AuthTempCodes { get; }

        public partial class AuthTempCodesDataTable : QlmDataTable<AuthTempCodesRow>
        {
            public AuthTempCodesDataTable() : base("AuthTempCodes", "ActivationKey,AuthCode,ExpiryDate:date,FailedAttempts:int,ComputerID,AuthMethod:int,Email") { }
        }

        public partial class AuthTempCodesRow : QlmDataRow
        {
            public AuthTempCodesRow(DataRowBuilder builder) : base(builder) { }
            public string ActivationKey { get => Get<string>("ActivationKey"); set => Set("ActivationKey", value); }
            public string AuthCode { get => Get<string>("AuthCode"); set => Set("AuthCode", value); }
            public System.DateTime ExpiryDate { get => Get<System.DateTime>("ExpiryDate"); set => Set("ExpiryDate", value); }
            public int FailedAttempts { get => Get<int>("FailedAttempts"); set => Set("FailedAttempts", value); }
        }
    }
}

namespace CalneLio.AuthTempCodeDsTableAdapters
{
    public partial class AuthTempCodesTableAdapter : QlmTableAdapter
    {
        public AuthTempCodesTableAdapter() : base("AuthTempCodes", "AuthCode", false) { }
        public virtual AuthTempCodeDs.AuthTempCodesDataTable GetData() => GetWith<AuthTempCodeDs.AuthTempCodesDataTable>("");
        public virtual int DeleteActivationEntries() => Execute("DELETE FROM AuthTempCodes WHERE ExpiryDate < UTC_TIMESTAMP()");
        public virtual int DeleteActivationKey(string ActivationKey) => Execute("DELETE FROM AuthTempCodes WHERE ActivationKey = ?", ActivationKey);
        public virtual int DeleteEntry(string AuthCode, string ActivationKey) => Execute("DELETE FROM AuthTempCodes WHERE AuthCode = ? AND ActivationKey = ?", AuthCode, ActivationKey);
        public virtual AuthTempCodeDs.AuthTempCodesDataTable GetActivationKey(string AuthCode) => GetWith<AuthTempCodeDs.AuthTempCodesDataTable>("WHERE AuthCode = ?", AuthCode);
        public virtual int? GetCountPerActivationKey(string ActivationKey) => System.Convert.ToInt32(Scalar("SELECT COUNT(*) FROM AuthTempCodes WHERE ActivationKey = ?", ActivationKey));
        public virtual AuthTempCodeDs.AuthTempCodesDataTable GetDataByActivationKey(string ActivationKey) => GetWith<AuthTempCodeDs.AuthTempCodesDataTable>("WHERE ActivationKey = ?", ActivationKey);
        public virtual int Insert(string ActivationKey, string AuthCode, System.DateTime ExpiryDate, int FailedAttempts, string ComputerID, int AuthMethod, string Email) =>
            InsertValues("ActivationKey,AuthCode,ExpiryDate,FailedAttempts,ComputerID,AuthMethod,Email", ActivationKey, AuthCode, ExpiryDate, FailedAttempts, ComputerID, AuthMethod, Email);
    }
}
