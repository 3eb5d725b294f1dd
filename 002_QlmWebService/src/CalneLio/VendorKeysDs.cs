// Written for part 002: the typed DataSet VendorKeysDs is missing from the code base. Its table VendorKeys (database table
// VendorKeys) with the columns and members that its callers use, and its TableAdapter (CalneLio/QlmTypedData.cs).
using System.Data;

namespace CalneLio
{
    public partial class VendorKeysDs : DataSet
    {
        public VendorKeysDs()
        {
            DataSetName = "VendorKeysDs";
            Tables.Add(VendorKeys = new VendorKeysDataTable());
        }

        public VendorKeysDataTable VendorKeys { get; }

        public partial class VendorKeysDataTable : QlmDataTable<VendorKeysRow>
        {
            public VendorKeysDataTable() : base("VendorKeys", "ID:int,VendorID,ComputerID,NumIssuedEvalKeys:long,NumIssuedPermKeys:long") { }
        }

        public partial class VendorKeysRow : QlmDataRow
        {
            public VendorKeysRow(DataRowBuilder builder) : base(builder) { }
            public long NumIssuedEvalKeys { get => Get<long>("NumIssuedEvalKeys"); set => Set("NumIssuedEvalKeys", value); }
            public long NumIssuedPermKeys { get => Get<long>("NumIssuedPermKeys"); set => Set("NumIssuedPermKeys", value); }
        }
    }
}

namespace CalneLio.VendorKeysDsTableAdapters
{
    public partial class VendorKeysTableAdapter : QlmTableAdapter
    {
        public VendorKeysTableAdapter() : base("VendorKeys", "ID") { }
    }
}
