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
        public virtual ServerPropertiesDs.ServerPropertiesDataTable GetData() => GetWith<ServerPropertiesDs.ServerPropertiesDataTable>("");
        public virtual ServerPropertiesDs.ServerPropertiesDataTable GetValue(string PropertyName) => GetWith<ServerPropertiesDs.ServerPropertiesDataTable>("WHERE PropertyName = ?", PropertyName);
        public virtual ServerPropertiesDs.ServerPropertiesDataTable GetValueEx(string PropertyName, string Category) => GetWith<ServerPropertiesDs.ServerPropertiesDataTable>("WHERE PropertyName = ? AND Category = ?", PropertyName, Category);
        public virtual int AddValue(string PropertyName, string PropertyValue, string Category, string PropertyType) => InsertValues("PropertyName,PropertyValue,Category,PropertyType", PropertyName, PropertyValue, Category, PropertyType);
        public virtual int DeleteCustomProperties() => Execute("DELETE FROM ServerProperties WHERE Category IS NULL OR Category = ''");
        public virtual int? PropertyExists(string PropertyName) => System.Convert.ToInt32(Scalar("SELECT COUNT(*) FROM ServerProperties WHERE PropertyName = ?", PropertyName));
        public virtual int? PropertyExistsEx(string PropertyName, string Category) => System.Convert.ToInt32(Scalar("SELECT COUNT(*) FROM ServerProperties WHERE PropertyName = ? AND Category = ?", PropertyName, Category));
        public virtual int SetValue(string PropertyValue, string PropertyName) => Execute("UPDATE ServerProperties SET PropertyValue = ? WHERE PropertyName = ?", PropertyValue, PropertyName);
        public virtual int SetValueEx(string PropertyValue, string PropertyName, string Category) => Execute("UPDATE ServerProperties SET PropertyValue = ? WHERE PropertyName = ? AND Category = ?", PropertyValue, PropertyName, Category);
        public virtual int UpdateValue(string PropertyValue, string PropertyName, string Category) => SetValueEx(PropertyValue, PropertyName, Category);
    }
}
