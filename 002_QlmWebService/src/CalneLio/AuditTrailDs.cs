// Written for part 002: the typed DataSet AuditTrailDs is missing from the code base. Its table AuditTrail (database table
// AuditTrail) with the columns and members that its callers use, and its TableAdapter (CalneLio/QlmTypedData.cs).
using System.Data;

namespace CalneLio
{
    public partial class AuditTrailDs : DataSet
    {
        public AuditTrailDs()
        {
            DataSetName = "AuditTrailDs";
            Tables.Add(AuditTrail = new AuditTrailDataTable());
        }

        public AuditTrailDataTable AuditTrail { get; }

        public partial class AuditTrailDataTable : QlmDataTable<AuditTrailRow>
        {
            public AuditTrailDataTable() : base("AuditTrail", "ID:int,EventID:int,EventCategory,EventDescription,EventDate:date,EventOwner") { }
        }

        public partial class AuditTrailRow : QlmDataRow
        {
            public AuditTrailRow(DataRowBuilder builder) : base(builder) { }
        }
    }
}

namespace CalneLio.AuditTrailDsTableAdapters
{
    public partial class AuditTrailTableAdapter : QlmTableAdapter
    {
        public AuditTrailTableAdapter() : base("AuditTrail", "ID") { }
        public virtual int DeleteAll() => Execute("DELETE FROM AuditTrail");
        public virtual int Insert(int EventID, string EventCategory, string EventDescription, System.DateTime EventDate, string EventOwner) => InsertValues("EventID,EventCategory,EventDescription,EventDate,EventOwner", EventID, EventCategory, EventDescription, EventDate, EventOwner);

        public virtual int UpgradePrivacyCategory() => Execute("UPDATE AuditTrail SET EventCategory = 'Privacy' WHERE EventCategory IS NULL OR EventCategory = ''");
    }
}
