// Written for part 002: the typed DataSet QueriesDs is missing from the code base. Its table Queries (database table
// Queries) with the columns and members that its callers use, and its TableAdapter (CalneLio/QlmTypedData.cs).
using System.Data;

namespace CalneLio
{
    public partial class QueriesDs : DataSet
    {
        public QueriesDs()
        {
            DataSetName = "QueriesDs";
            Tables.Add(Queries = new QueriesDataTable());
        }

        public QueriesDataTable Queries { get; }

        public partial class QueriesDataTable : QlmDataTable<QueriesRow>
        {
            public QueriesDataTable() : base("Queries", "ID:int,queryName,tableName,sqlStatement,tooltip,favorite:bool,separator:bool,image,visibleToUserGroups,localizedCaptions") { }
        }

        public partial class QueriesRow : QlmDataRow
        {
            public QueriesRow(DataRowBuilder builder) : base(builder) { }
            public string queryName { get => Get<string>("queryName"); set => Set("queryName", value); }
            public string tableName { get => Get<string>("tableName"); set => Set("tableName", value); }
            public string sqlStatement { get => Get<string>("sqlStatement"); set => Set("sqlStatement", value); }
            public string tooltip { get => Get<string>("tooltip"); set => Set("tooltip", value); }
            public bool favorite { get => Get<bool>("favorite"); set => Set("favorite", value); }
            public bool separator { get => Get<bool>("separator"); set => Set("separator", value); }
            public string image { get => Get<string>("image"); set => Set("image", value); }
            public string visibleToUserGroups { get => Get<string>("visibleToUserGroups"); set => Set("visibleToUserGroups", value); }
            public string localizedCaptions { get => Get<string>("localizedCaptions"); set => Set("localizedCaptions", value); }
        }
    }
}

namespace CalneLio.QueriesDsTableAdapters
{
    public partial class QueriesTableAdapter : QlmTableAdapter
    {
        public QueriesTableAdapter() : base("Queries", "ID") { }
        public virtual QueriesDs.QueriesDataTable GetData() => GetWith<QueriesDs.QueriesDataTable>("");
        public virtual int UpdateSqlStatement(string sqlStatement, string queryName) => Execute("UPDATE Queries SET sqlStatement = ? WHERE queryName = ?", sqlStatement, queryName);
    }
}
