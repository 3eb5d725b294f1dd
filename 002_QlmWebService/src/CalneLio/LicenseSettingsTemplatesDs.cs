// Written for part 002: the typed DataSet LicenseSettingsTemplatesDs is missing from the code base. Its table LicenseSettingsTemplates (database table
// LicenseSettingsTemplates) with the columns and members that its callers use, and its TableAdapter (CalneLio/QlmTypedData.cs).
using System.Data;

namespace CalneLio
{
    public partial class LicenseSettingsTemplatesDs : DataSet
    {
        public LicenseSettingsTemplatesDs()
        {
            DataSetName = "LicenseSettingsTemplatesDs";
            Tables.Add(LicenseSettingsTemplates = new LicenseSettingsTemplatesDataTable());
        }

        public LicenseSettingsTemplatesDataTable LicenseSettingsTemplates { get; }

        public partial class LicenseSettingsTemplatesDataTable : QlmDataTable<LicenseSettingsTemplatesRow>
        {
            public LicenseSettingsTemplatesDataTable() : base("LicenseSettingsTemplates", "TemplateID:int,TemplateName,TemplateCategory,LicenseInfo") { }
        }

        public partial class LicenseSettingsTemplatesRow : QlmDataRow
        {
            public LicenseSettingsTemplatesRow(DataRowBuilder builder) : base(builder) { }
        }
    }
}

namespace CalneLio.LicenseSettingsTemplatesDsTableAdapters
{
    public partial class LicenseSettingsTemplatesTableAdapter : QlmTableAdapter
    {
        public LicenseSettingsTemplatesTableAdapter() : base("LicenseSettingsTemplates", "TemplateID") { }
        public virtual int AddTemplate(string TemplateName, string TemplateCategory, string LicenseInfo) => InsertValues("TemplateName,TemplateCategory,LicenseInfo", TemplateName, TemplateCategory, LicenseInfo);
        public virtual int DeleteTemplate(int TemplateID) => Execute("DELETE FROM LicenseSettingsTemplates WHERE TemplateID = ?", TemplateID);
        public virtual int UpdateTemplate(string TemplateName, string TemplateCategory, string LicenseInfo, int TemplateID) => Execute("UPDATE LicenseSettingsTemplates SET TemplateName = ?, TemplateCategory = ?, LicenseInfo = ? WHERE TemplateID = ?", TemplateName, TemplateCategory, LicenseInfo, TemplateID);
    }
}
