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
            public IllegalComputersDataTable() : base("IllegalComputers", "ID:long,UserID:int,ActivationKey,ComputerKey,ComputerID,LastAccessedDate:date,QlmVersion,ComputerName,Ipaddress,Reason,ComputerType:int,ClientVersion") { }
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
        public virtual int DeleteComputer(long ID) => Execute("DELETE FROM IllegalComputers WHERE ID = ?", ID);
        public virtual int InsertComputer(int UserID, string ActivationKey, string ComputerKey, string ComputerID, string ComputerName, System.DateTime LastAccessedDate, string QlmVersion, string Ipaddress, string Reason, int ComputerType, string ClientVersion) =>
            InsertValues("UserID,ActivationKey,ComputerKey,ComputerID,ComputerName,LastAccessedDate,QlmVersion,Ipaddress,Reason,ComputerType,ClientVersion", UserID, ActivationKey, ComputerKey, ComputerID, ComputerName, LastAccessedDate, QlmVersion, Ipaddress, Reason, ComputerType, ClientVersion);
        public virtual int UpdateUserID(int UserID, string ComputerKey) => Execute("UPDATE IllegalComputers SET UserID = ? WHERE ComputerKey = ?", UserID, ComputerKey);
    }
}
