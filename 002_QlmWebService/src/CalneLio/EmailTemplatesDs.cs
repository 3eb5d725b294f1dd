// Written for part 002: the typed DataSet EmailTemplatesDs is missing from the code base. Its table EmailTemplates (database table
// EmailTemplates) with the columns and members that its callers use, and its TableAdapter (CalneLio/QlmTypedData.cs).
using System.Data;

namespace CalneLio
{
    public partial class EmailTemplatesDs : DataSet
    {
        public EmailTemplatesDs()
        {
            DataSetName = "EmailTemplatesDs";
            Tables.Add(EmailTemplates = new EmailTemplatesDataTable());
        }

        public EmailTemplatesDataTable EmailTemplates { get; }

        public partial class EmailTemplatesDataTable : QlmDataTable<EmailTemplatesRow>
        {
            public EmailTemplatesDataTable() : base("EmailTemplates", "TemplateName,EmailSubject,EmailBody,ModifiedDate:date") { }
        }

        public partial class EmailTemplatesRow : QlmDataRow
        {
            public EmailTemplatesRow(DataRowBuilder builder) : base(builder) { }
            public string TemplateName { get => Get<string>("TemplateName"); set => Set("TemplateName", value); }
            public string EmailSubject { get => Get<string>("EmailSubject"); set => Set("EmailSubject", value); }
            public string EmailBody { get => Get<string>("EmailBody"); set => Set("EmailBody", value); }
        }
    }
}

namespace CalneLio.EmailTemplatesDsTableAdapters
{
    public partial class EmailTemplatesTableAdapter : QlmTableAdapter
    {
        public EmailTemplatesTableAdapter() : base("EmailTemplates", "TemplateName", false) { }
        public virtual EmailTemplatesDs.EmailTemplatesDataTable GetData() => GetWith<EmailTemplatesDs.EmailTemplatesDataTable>("");
        public virtual int AddEmailTemplate(string TemplateName, string EmailSubject, string EmailBody, System.DateTime? ModifiedDate) => InsertValues("TemplateName,EmailSubject,EmailBody,ModifiedDate", TemplateName, EmailSubject, EmailBody, ModifiedDate);
        public virtual int DeleteAll() => Execute("DELETE FROM EmailTemplates");
        public virtual EmailTemplatesDs.EmailTemplatesDataTable GetEmailTemplate(string TemplateName) => GetWith<EmailTemplatesDs.EmailTemplatesDataTable>("WHERE TemplateName = ?", TemplateName);
        public virtual EmailTemplatesDs.EmailTemplatesDataTable GetEmailTemplatesNames() => GetWith<EmailTemplatesDs.EmailTemplatesDataTable>("SELECT TemplateName FROM EmailTemplates ORDER BY TemplateName");
    }
}
