// Written for part 002: the typed DataSet ServerPropertiesDs is missing from the code base. Its table ServerProperties (database table
// ServerProperties) with the columns and members that its callers use, and its TableAdapter (CalneLio/QlmTypedData.cs).
using System.Data;

namespace CalneLio
{
    public partial class ServerPropertiesDs : DataSet
    {
        public ServerPropertiesDs()
        {
            DataSetName = "ServerPropertiesDs";
            Tables.Add(ServerProperties = new ServerPropertiesDataTable());
        }

        public ServerPropertiesDataTable ServerProperties { get; }

        public partial class ServerPropertiesDataTable : QlmDataTable<ServerPropertiesRow>
        {
            public ServerPropertiesDataTable() : base("ServerProperties", "ID:int,Category,PropertyName,PropertyValue,PropertyType") { }
        }

        public partial class ServerPropertiesRow : QlmDataRow
        {
            public ServerPropertiesRow(DataRowBuilder builder) : base(builder) { }
            public string PropertyValue { get => Get<string>("PropertyValue"); set => Set("PropertyValue", value); }
            public string PropertyType { get => Get<string>("PropertyType"); set => Set("PropertyType", value); }
        }
    }
}

namespace CalneLio.ServerPropertiesDsTableAdapters
{
    public partial class ServerPropertiesTableAdapter : QlmTableAdapter
    {
        public ServerPropertiesTableAdapter() : base("ServerProperties", "ID") { }
    }
}
