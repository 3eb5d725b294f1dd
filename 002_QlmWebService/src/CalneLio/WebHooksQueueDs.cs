// Written for part 002: the typed DataSet WebHooksQueueDs is missing from the code base. Its table WebHooksQueue (database table
// WebHooksQueue) with the columns and members that its callers use, and its TableAdapter (CalneLio/QlmTypedData.cs).
using System.Data;

namespace CalneLio
{
    public partial class WebHooksQueueDs : DataSet
    {
        public WebHooksQueueDs()
        {
            DataSetName = "WebHooksQueueDs";
            Tables.Add(WebHooksQueue = new WebHooksQueueDataTable());
        }

        public WebHooksQueueDataTable WebHooksQueue { get; }

        public partial class WebHooksQueueDataTable : QlmDataTable<WebHooksQueueRow>
        {
            public WebHooksQueueDataTable() : base("WebHooksQueue", "WebHookUrl,Payload,ID:int,NumRetries:int,LastAttempt:date") { }
        }

        public partial class WebHooksQueueRow : QlmDataRow
        {
            public WebHooksQueueRow(DataRowBuilder builder) : base(builder) { }
            public string WebHookUrl { get => Get<string>("WebHookUrl"); set => Set("WebHookUrl", value); }
            public string Payload { get => Get<string>("Payload"); set => Set("Payload", value); }
            public int ID { get => Get<int>("ID"); set => Set("ID", value); }
            public int NumRetries { get => Get<int>("NumRetries"); set => Set("NumRetries", value); }
        }
    }
}

namespace CalneLio.WebHooksQueueDsTableAdapters
{
    public partial class WebHooksQueueTableAdapter : QlmTableAdapter
    {
        public WebHooksQueueTableAdapter() : base("WebHooksQueue", "ID") { }
        public virtual int DeleteEntry(int ID) => Execute("DELETE FROM WebHooksQueue WHERE ID = ?", ID);
        public virtual WebHooksQueueDs.WebHooksQueueDataTable GetEntriesToRetry(System.DateTime LastAttempt) => GetWith<WebHooksQueueDs.WebHooksQueueDataTable>("WHERE LastAttempt <= ?", LastAttempt);
        public virtual long? GetLastID() => Scalar("SELECT MAX(ID) FROM WebHooksQueue") is object id ? System.Convert.ToInt64(id) : null;
        public virtual int Insert(string WebHookUrl, int NumRetries, System.DateTime LastAttempt, string Payload, long ID) => InsertValues("WebHookUrl,NumRetries,LastAttempt,Payload,ID", WebHookUrl, NumRetries, LastAttempt, Payload, ID);
        public virtual int UpdateRetries(System.DateTime LastAttempt, int ID) => Execute("UPDATE WebHooksQueue SET NumRetries = NumRetries + 1, LastAttempt = ? WHERE ID = ?", LastAttempt, ID);
    }
}
