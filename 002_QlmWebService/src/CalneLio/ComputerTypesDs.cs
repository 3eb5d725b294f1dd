// Written for part 002: the typed DataSet ComputerTypesDs is missing from the code base. Its table ComputerTypes (database table
// ComputerTypes) with the columns and members that its callers use, and its TableAdapter (CalneLio/QlmTypedData.cs).
using System.Data;

namespace CalneLio
{
    public partial class ComputerTypesDs : DataSet
    {
        public ComputerTypesDs()
        {
            DataSetName = "ComputerTypesDs";
            Tables.Add(ComputerTypes = new ComputerTypesDataTable());
        }

        public ComputerTypesDataTable ComputerTypes { get; }

        public partial class ComputerTypesDataTable : QlmDataTable<ComputerTypesRow>
        {
            public ComputerTypesDataTable() : base("ComputerTypes", "ComputerTypeID:int,ComputerTypeCaption") { }
        }

        public partial class ComputerTypesRow : QlmDataRow
        {
            public ComputerTypesRow(DataRowBuilder builder) : base(builder) { }
        }
    }
}

namespace CalneLio.ComputerTypesDsTableAdapters
{
    public partial class ComputerTypesTableAdapter : QlmTableAdapter
    {
        public ComputerTypesTableAdapter() : base("ComputerTypes", "ComputerTypeID", false) { }
        public virtual int? GetRecordCountByID(int ComputerTypeID) => System.Convert.ToInt32(Scalar("SELECT COUNT(*) FROM ComputerTypes WHERE ComputerTypeID = ?", ComputerTypeID));
        public virtual int Insert(int ComputerTypeID, string ComputerTypeCaption) => InsertValues("ComputerTypeID,ComputerTypeCaption", ComputerTypeID, ComputerTypeCaption);
    }
}
