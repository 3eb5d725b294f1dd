// Written for part 002: the typed DataSet ActivationAttemptsDs is missing from the code base. Its table ActivationAttempts (database table
// ActivationAttempts) with the columns and members that its callers use, and its TableAdapter (CalneLio/QlmTypedData.cs).
using System.Data;

namespace CalneLio
{
    public partial class ActivationAttemptsDs : DataSet
    {
        public ActivationAttemptsDs()
        {
            DataSetName = "ActivationAttemptsDs";
            Tables.Add(ActivationAttempts = new ActivationAttemptsDataTable());
        }

        public ActivationAttemptsDataTable ActivationAttempts { get; }

        public partial class ActivationAttemptsDataTable : QlmDataTable<ActivationAttemptsRow>
        {
            public ActivationAttemptsDataTable() : base("ActivationAttempts", "ID:int,ActivationKey,ComputerName,ComputerID,ActivationDate:date") { }
        }

        public partial class ActivationAttemptsRow : QlmDataRow
        {
            public ActivationAttemptsRow(DataRowBuilder builder) : base(builder) { }
        }
    }
}

namespace CalneLio.ActivationAttemptsDsTableAdapters
{
    public partial class ActivationAttemptsTableAdapter : QlmTableAdapter
    {
        public ActivationAttemptsTableAdapter() : base("ActivationAttempts", "ID") { }
        public virtual int DeleteAll() => Execute("DELETE FROM ActivationAttempts");
        public virtual int DeleteByID(int ID) => Execute("DELETE FROM ActivationAttempts WHERE ID = ?", ID);
        public virtual int InsertActivationAttempt(string ActivationKey, string ComputerName, string ComputerID, System.DateTime ActivationDate) => InsertValues("ActivationKey,ComputerName,ComputerID,ActivationDate", ActivationKey, ComputerName, ComputerID, ActivationDate);
    }
}
