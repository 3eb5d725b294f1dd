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
        public ComputerPropertiesTableAdapter() : base("ComputerProperties", "ActivationKey", false) { }
    }
}
