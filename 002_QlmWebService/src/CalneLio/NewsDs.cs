// Written for part 002: the typed DataSet NewsDs is missing from the code base. Its table News (database table
// News) with the columns and members that its callers use, and its TableAdapter (CalneLio/QlmTypedData.cs).
using System.Data;

namespace CalneLio
{
    public partial class NewsDs : DataSet
    {
        public NewsDs()
        {
            DataSetName = "NewsDs";
            Tables.Add(News = new NewsDataTable());
        }

        public NewsDataTable News { get; }

        public partial class NewsDataTable : QlmDataTable<NewsRow>
        {
            public NewsDataTable() : base("News", "ID:int,Title,Url,ImageUrl,Body,PublishDate:date,ExpiryDate:date,ViewOrder:int") { }
        }

        public partial class NewsRow : QlmDataRow
        {
            public NewsRow(DataRowBuilder builder) : base(builder) { }
        }
    }
}

namespace CalneLio.NewsDsTableAdapters
{
    public partial class NewsTableAdapter : QlmTableAdapter
    {
        public NewsTableAdapter() : base("News", "ID") { }
        public virtual NewsDs.NewsDataTable GetData() => GetWith<NewsDs.NewsDataTable>("ORDER BY ViewOrder");
        public virtual int DropTable() => Execute("DROP TABLE IF EXISTS News");
    }
}
