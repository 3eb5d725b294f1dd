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
        public AffiliateKeysTableAdapter() : base("AffiliateKeys", "AffiliateID", false) { }
    }
}
