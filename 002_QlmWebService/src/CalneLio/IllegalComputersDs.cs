// Written for part 002: the typed DataSet IllegalComputersDs is missing from the code base. Its table IllegalComputers (database table
// IllegalComputers) with the columns and members that its callers use, and its TableAdapter (CalneLio/QlmTypedData.cs).
using System.Data;

namespace CalneLio
{
    public partial class IllegalComputersDs : DataSet
    {
        public IllegalComputersDs()
        {
            DataSetName = "IllegalComputersDs";
            Tables.Add(IllegalComputers = new IllegalComputersDataTable());
        }

        public IllegalComputersDataTable IllegalComputers { get; }

        public partial class IllegalComputersDataTable : QlmDataTable<IllegalComputersRow>
        {
            public IllegalComputersDataTable() : base("IllegalComputers", "ID:long,UserID:int,ActivationKey,ComputerKey,ComputerID,LastAccessedDate:date,QlmVersion,ComputerName,Ipaddress,Reason") { }
        }

        public partial class IllegalComputersRow : QlmDataRow
        {
            public IllegalComputersRow(DataRowBuilder builder) : base(builder) { }
        }
    }
}

namespace CalneLio.IllegalComputersDsTableAdapters
{
    public partial class IllegalComputersTableAdapter : QlmTableAdapter
    {
        public IllegalComputersTableAdapter() : base("IllegalComputers", "ID") { }
    }
}
