// Written for part 002: the typed DataSet LicenseModelsDs is missing from the code base. Its table LicenseModels (database table
// LicenseModels) with the columns and members that its callers use, and its TableAdapter (CalneLio/QlmTypedData.cs).
using System.Data;

namespace CalneLio
{
    public partial class LicenseModelsDs : DataSet
    {
        public LicenseModelsDs()
        {
            DataSetName = "LicenseModelsDs";
            Tables.Add(LicenseModels = new LicenseModelsDataTable());
        }

        public LicenseModelsDataTable LicenseModels { get; }

        public partial class LicenseModelsDataTable : QlmDataTable<LicenseModelsRow>
        {
            public LicenseModelsDataTable() : base("LicenseModels", "LicenseModelID:long,LicenseModelCaption") { }
        }

        public partial class LicenseModelsRow : QlmDataRow
        {
            public LicenseModelsRow(DataRowBuilder builder) : base(builder) { }
        }
    }
}

namespace CalneLio.LicenseModelsDsTableAdapters
{
    public partial class LicenseModelsTableAdapter : QlmTableAdapter
    {
        public LicenseModelsTableAdapter() : base("LicenseModels", "LicenseModelID", false) { }
        public virtual int DeleteAll() => Execute("DELETE FROM LicenseModels");
        public virtual int? GetRecordsByStatusID(int LicenseModelID) => System.Convert.ToInt32(Scalar("SELECT COUNT(*) FROM LicenseModels WHERE LicenseModelID = ?", LicenseModelID));
        public virtual int InsertRecord(int LicenseModelID, string LicenseModelCaption) => InsertValues("LicenseModelID,LicenseModelCaption", LicenseModelID, LicenseModelCaption);
    }
}
