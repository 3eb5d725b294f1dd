// Written for part 002: the typed DataSet WebHooksLogDs is missing from the code base. Its table WebHooksLog (database table
// WebHooksLog) with the columns and members that its callers use, and its TableAdapter (CalneLio/QlmTypedData.cs).
using System.Data;

namespace CalneLio
{
    public partial class WebHooksLogDs : DataSet
    {
        public WebHooksLogDs()
        {
            DataSetName = "WebHooksLogDs";
            Tables.Add(WebHooksLog = new WebHooksLogDataTable());
        }

        public WebHooksLogDataTable WebHooksLog { get; }

        public partial class WebHooksLogDataTable : QlmDataTable<WebHooksLogRow>
        {
            public WebHooksLogDataTable() : base("WebHooksLog", "WebHookUrl,Payload,Response,ID:int") { }
        }

        public partial class WebHooksLogRow : QlmDataRow
        {
            public WebHooksLogRow(DataRowBuilder builder) : base(builder) { }
        }
    }
}

namespace CalneLio.WebHooksLogDsTableAdapters
{
    public partial class WebHooksLogTableAdapter : QlmTableAdapter
    {
        public WebHooksLogTableAdapter() : base("WebHooksLog", "ID") { }
    }
}
