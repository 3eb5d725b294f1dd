// Written for part 002: the typed DataSet OrderStatusDs is missing from the code base. Its table OrderStatus (database table
// OrderStatus) with the columns and members that its callers use, and its TableAdapter (CalneLio/QlmTypedData.cs).
using System.Data;

namespace CalneLio
{
    public partial class OrderStatusDs : DataSet
    {
        public OrderStatusDs()
        {
            DataSetName = "OrderStatusDs";
            Tables.Add(OrderStatus = new OrderStatusDataTable());
        }

        public OrderStatusDataTable OrderStatus { get; }

        public partial class OrderStatusDataTable : QlmDataTable<OrderStatusRow>
        {
            public OrderStatusDataTable() : base("OrderStatus", "OrderStatusID:long,OrderStatusCaption") { }
        }

        public partial class OrderStatusRow : QlmDataRow
        {
            public OrderStatusRow(DataRowBuilder builder) : base(builder) { }
        }
    }
}

namespace CalneLio.OrderStatusDsTableAdapters
{
    public partial class OrderStatusTableAdapter : QlmTableAdapter
    {
        public OrderStatusTableAdapter() : base("OrderStatus", "OrderStatusID", false) { }
        public virtual int? GetRecordsWithStatusID(int OrderStatusID) => System.Convert.ToInt32(Scalar("SELECT COUNT(*) FROM OrderStatus WHERE OrderStatusID = ?", OrderStatusID));
        public virtual int InsertRecord(int OrderStatusID, string OrderStatusCaption) => InsertValues("OrderStatusID,OrderStatusCaption", OrderStatusID, OrderStatusCaption);
    }
}
