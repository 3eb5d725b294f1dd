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
        public virtual int DeleteByComputerID(string VendorID, string ComputerID) => Execute("DELETE FROM VendorKeys WHERE VendorID = ? AND ComputerID = ?", VendorID, ComputerID);
        public virtual int FillByComputerID(VendorKeysDs.VendorKeysDataTable dataTable, string ComputerID) => FillWith(dataTable, "WHERE ComputerID = ?", ComputerID);
        public virtual int Insert(string VendorID, string ComputerID, long NumIssuedEvalKeys, long NumIssuedPermKeys) => InsertValues("VendorID,ComputerID,NumIssuedEvalKeys,NumIssuedPermKeys", VendorID, ComputerID, NumIssuedEvalKeys, NumIssuedPermKeys);
        public virtual int UpdateNumberOfKeysIssued(long NumIssuedEvalKeys, long NumIssuedPermKeys, string VendorID, string ComputerID) => Execute("UPDATE VendorKeys SET NumIssuedEvalKeys = ?, NumIssuedPermKeys = ? WHERE VendorID = ? AND ComputerID = ?", NumIssuedEvalKeys, NumIssuedPermKeys, VendorID, ComputerID);
    }
}
