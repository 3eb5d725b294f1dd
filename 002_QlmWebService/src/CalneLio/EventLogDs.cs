// Written for part 002: the typed DataSet EventLogDs is missing from the code base. Its table EventLog (database table
// EventLog) with the columns and members that its callers use, and its TableAdapter (CalneLio/QlmTypedData.cs).
using System.Data;

namespace CalneLio
{
    public partial class EventLogDs : DataSet
    {
        public EventLogDs()
        {
            DataSetName = "EventLogDs";
            Tables.Add(EventLog = new EventLogDataTable());
        }

        public EventLogDataTable EventLog { get; }

        public partial class EventLogDataTable : QlmDataTable<EventLogRow>
        {
            public EventLogDataTable() : base("EventLog", "ID:int,Source,EventID:long,Type:int,LoggedDate:date,Category,User,Details") { }
        }

        public partial class EventLogRow : QlmDataRow
        {
            public EventLogRow(DataRowBuilder builder) : base(builder) { }
        }
    }
}

namespace CalneLio.EventLogDsTableAdapters
{
    public partial class EventLogTableAdapter : QlmTableAdapter
    {
        public EventLogTableAdapter() : base("EventLog", "ID") { }
        public virtual int AddEvent(string Source, int? EventID, short? Type, System.DateTime? LoggedDate, string Category, string User, string Details) => InsertValues("Source,EventID,Type,LoggedDate,Category,User,Details", Source, EventID, Type, LoggedDate, Category, User, Details);
        public virtual int DeleteAllEvents() => Execute("DELETE FROM EventLog");
    }
}
