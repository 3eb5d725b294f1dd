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
            public WebHooksLogDataTable() : base("WebHooksLog", "WebHookUrl,Payload,Response,ID:int,Status:int,LoggedDate:date") { }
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
        public virtual long? GetLastID() => Scalar("SELECT MAX(ID) FROM WebHooksLog") is object id ? System.Convert.ToInt64(id) : null;
        public virtual int Insert(string WebHookUrl, int Status, System.DateTime LoggedDate, string Payload, string Response, long ID) => InsertValues("WebHookUrl,Status,LoggedDate,Payload,Response,ID", WebHookUrl, Status, LoggedDate, Payload, Response, ID);
    }
}
