// Written for the build: the columns of an e-mail template row (the server's EmailTemplates table) that the mail
// component reads by these names.
namespace QlmPortalNetCore
{
    public partial class QlmPortalApp
    {
        public const string TEMPLATE_COL_TITLE = "TemplateName";
        public const string TEMPLATE_COL_SUBJECT = "EmailSubject";
        public const string TEMPLATE_COL_BODY = "EmailBody";
    }
}
