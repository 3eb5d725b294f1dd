// Written for part 002: the typed DataSet AffiliateKeysDs is missing from the code base. Its table AffiliateKeys (database table
// AffiliateKeys) with the columns and members that its callers use, and its TableAdapter (CalneLio/QlmTypedData.cs).
using System.Data;

namespace CalneLio
{
    public partial class AffiliateKeysDs : DataSet
    {
        public AffiliateKeysDs()
        {
            DataSetName = "AffiliateKeysDs";
            Tables.Add(AffiliateKeys = new AffiliateKeysDataTable());
        }

        public AffiliateKeysDataTable AffiliateKeys { get; }

        public partial class AffiliateKeysDataTable : QlmDataTable<AffiliateKeysRow>
        {
            public AffiliateKeysDataTable() : base("AffiliateKeys", "AffiliateID,ComputerID,NumIssuedEvalKeys:long,NumIssuedPermKeys:long") { }
        }

        public partial class AffiliateKeysRow : QlmDataRow
        {
            public AffiliateKeysRow(DataRowBuilder builder) : base(builder) { }
            public long NumIssuedEvalKeys { get => Get<long>("NumIssuedEvalKeys"); set => Set("NumIssuedEvalKeys", value); }
            public long NumIssuedPermKeys { get => Get<long>("NumIssuedPermKeys"); set => Set("NumIssuedPermKeys", value); }
        }
    }
}

namespace CalneLio.AffiliateKeysDsTableAdapters
{
    public partial class AffiliateKeysTableAdapter : QlmTableAdapter
    {
        public AffiliateKeysTableAdapter() : base("AffiliateKeys", "AffiliateID,ComputerID", false) { }
        public virtual int DeleteByComputerID(string AffiliateID, string ComputerID) => Execute("DELETE FROM AffiliateKeys WHERE AffiliateID = ? AND ComputerID = ?", AffiliateID, ComputerID);
        public virtual int FillByComputerID(AffiliateKeysDs.AffiliateKeysDataTable dataTable, string ComputerID) => FillWith(dataTable, "WHERE ComputerID = ?", ComputerID);
        public virtual long InsertQuery(string AffiliateID, string ComputerID, long? NumIssuedEvalKeys, long? NumIssuedPermKeys) => InsertValues("AffiliateID,ComputerID,NumIssuedEvalKeys,NumIssuedPermKeys", AffiliateID, ComputerID, NumIssuedEvalKeys, NumIssuedPermKeys);
        public virtual long UpdateNumberOfKeysIssued(long? NumIssuedEvalKeys, long? NumIssuedPermKeys, string AffiliateID, string ComputerID) => Execute("UPDATE AffiliateKeys SET NumIssuedEvalKeys = ?, NumIssuedPermKeys = ? WHERE AffiliateID = ? AND ComputerID = ?", NumIssuedEvalKeys, NumIssuedPermKeys, AffiliateID, ComputerID);
    }
}
