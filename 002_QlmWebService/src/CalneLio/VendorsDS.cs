// Written for part 002: the typed DataSet VendorsDS is missing from the code base. Its table Vendors (database table
// Vendors) with the columns and members that its callers use, and its TableAdapter (CalneLio/QlmTypedData.cs).
using System.Data;

namespace CalneLio
{
    public partial class VendorsDS : DataSet
    {
        public VendorsDS()
        {
            DataSetName = "VendorsDS";
            Tables.Add(Vendors = new VendorsDataTable());
        }

        public VendorsDataTable Vendors { get; }

        public partial class VendorsDataTable : QlmDataTable<VendorsRow>
        {
            public VendorsDataTable() : base("Vendors", "ID:int,VendorID,VendorName,MaxEvalKeysPerComputerID:long,MaxPermKeysPerComputerID:long,MaxTotalKeys:long,NumKeysIssued:long") { }
        }

        public partial class VendorsRow : QlmDataRow
        {
            public VendorsRow(DataRowBuilder builder) : base(builder) { }
            public string VendorID { get => Get<string>("VendorID"); set => Set("VendorID", value); }
            public string VendorName { get => Get<string>("VendorName"); set => Set("VendorName", value); }
            public long MaxEvalKeysPerComputerID { get => Get<long>("MaxEvalKeysPerComputerID"); set => Set("MaxEvalKeysPerComputerID", value); }
            public long MaxPermKeysPerComputerID { get => Get<long>("MaxPermKeysPerComputerID"); set => Set("MaxPermKeysPerComputerID", value); }
            public long MaxTotalKeys { get => Get<long>("MaxTotalKeys"); set => Set("MaxTotalKeys", value); }
            public long NumKeysIssued { get => Get<long>("NumKeysIssued"); set => Set("NumKeysIssued", value); }
        }
    }
}

namespace CalneLio.VendorsDSTableAdapters
{
    public partial class VendorsTableAdapter : QlmTableAdapter
    {
        public VendorsTableAdapter() : base("Vendors", "ID") { }
        public virtual int AddVendor(string VendorID, string VendorName, long MaxEvalKeysPerComputerID, long MaxPermKeysPerComputerID, long MaxTotalKeys, long NumKeysIssued) => InsertValues("VendorID,VendorName,MaxEvalKeysPerComputerID,MaxPermKeysPerComputerID,MaxTotalKeys,NumKeysIssued", VendorID, VendorName, MaxEvalKeysPerComputerID, MaxPermKeysPerComputerID, MaxTotalKeys, NumKeysIssued);
        public virtual int DeleteAllVendors() => Execute("DELETE FROM Vendors");
        public virtual int FillByVendorID(VendorsDS.VendorsDataTable dataTable, string VendorID) => FillWith(dataTable, "WHERE VendorID = ?", VendorID);
        public virtual VendorsDS.VendorsDataTable GetData() => GetWith<VendorsDS.VendorsDataTable>("");
        public virtual VendorsDS.VendorsDataTable GetDataByVendorID(string VendorID) => GetWith<VendorsDS.VendorsDataTable>("WHERE VendorID = ?", VendorID);
        public virtual string GetLastVendorID() => Scalar("SELECT VendorID FROM Vendors ORDER BY ID DESC LIMIT 1") as string;
        public virtual int InitializeNumKeysIssued() => Execute("UPDATE Vendors SET NumKeysIssued = 0 WHERE NumKeysIssued IS NULL");
        public virtual int UpdateNumKeysIssued(long NumKeysIssued, string VendorID) => Execute("UPDATE Vendors SET NumKeysIssued = ? WHERE VendorID = ?", NumKeysIssued, VendorID);
    }
}
