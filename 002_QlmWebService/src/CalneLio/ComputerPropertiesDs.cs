// Written for part 002: the typed DataSet ComputerPropertiesDs is missing from the code base. Its table ComputerProperties (database table
// ComputerProperties) with the columns and members that its callers use, and its TableAdapter (CalneLio/QlmTypedData.cs).
using System.Data;

namespace CalneLio
{
    public partial class ComputerPropertiesDs : DataSet
    {
        public ComputerPropertiesDs()
        {
            DataSetName = "ComputerPropertiesDs";
            Tables.Add(ComputerProperties = new ComputerPropertiesDataTable());
        }

        public ComputerPropertiesDataTable ComputerProperties { get; }

        public partial class ComputerPropertiesDataTable : QlmDataTable<ComputerPropertiesRow>
        {
            public ComputerPropertiesDataTable() : base("ComputerProperties", "ActivationKey,ComputerID,Permissions:int,ModifiedDate:date") { }
        }

        public partial class ComputerPropertiesRow : QlmDataRow
        {
            public ComputerPropertiesRow(DataRowBuilder builder) : base(builder) { }
            public int Permissions { get => Get<int>("Permissions"); set => Set("Permissions", value); }
        }
    }
}

namespace CalneLio.ComputerPropertiesDsTableAdapters
{
    public partial class ComputerPropertiesTableAdapter : QlmTableAdapter
    {
        public ComputerPropertiesTableAdapter() : base("ComputerProperties", "ActivationKey,ComputerID", false) { }
        private const string ByComputer = " WHERE ActivationKey = ? AND ComputerID = ?";
        public virtual int AddComputer(string ActivationKey, string ComputerID, int Permissions, System.DateTime ModifiedDate) => InsertValues("ActivationKey,ComputerID,Permissions,ModifiedDate", ActivationKey, ComputerID, Permissions, ModifiedDate);
        public virtual int? ComputerExists(string ActivationKey, string ComputerID) => System.Convert.ToInt32(Scalar("SELECT COUNT(*) FROM ComputerProperties" + ByComputer, ActivationKey, ComputerID));
        public virtual int DeleteComputer(string ActivationKey, string ComputerID) => Execute("DELETE FROM ComputerProperties" + ByComputer, ActivationKey, ComputerID);
        public virtual ComputerPropertiesDs.ComputerPropertiesDataTable GetAllComputerProperties() => GetWith<ComputerPropertiesDs.ComputerPropertiesDataTable>("");
        public virtual ComputerPropertiesDs.ComputerPropertiesDataTable GetComputerPropertiesByActivationKey(string ActivationKey) => GetWith<ComputerPropertiesDs.ComputerPropertiesDataTable>("WHERE ActivationKey = ?", ActivationKey);
        public virtual ComputerPropertiesDs.ComputerPropertiesDataTable GetComputerProperty(string ActivationKey, string ComputerID) => GetWith<ComputerPropertiesDs.ComputerPropertiesDataTable>(ByComputer, ActivationKey, ComputerID);
        public virtual int UpdateComputerProperty(int Permissions, System.DateTime ModifiedDate, string ActivationKey, string ComputerID) => Execute("UPDATE ComputerProperties SET Permissions = ?, ModifiedDate = ?" + ByComputer, Permissions, ModifiedDate, ActivationKey, ComputerID);
    }
}
