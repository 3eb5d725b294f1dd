// Written for the build: names of the portal page that its pieces and the account pages log under and no piece
// holds: the page's log sources (SOURCE, oQlmServerSystem and the other source names the pieces use: the page's
// class name), the categories and prefixes they log with (their own names), and the log event ids of its
// customer control (QlmLogEvents).
namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal
    {
        public const string SOURCE = "QlmPortal";

        public enum QlmLogEvents
        {
            CreateCustomerControlLog = 1,
        }

        internal string oQlmServerSystem => SOURCE;

        private const string CLASSNAME = nameof(QlmPortal);
        private const string ClassName = nameof(QlmPortal);
        private const string moduleName = nameof(QlmPortal);
        private const string kSource = nameof(QlmPortal);
        private const string _sLogSourceQlmPortal = nameof(QlmPortal);
        private const string _mn_QlmPortal = nameof(QlmPortal);
        private const string kQlmPortalSourceId = nameof(QlmPortal);
        private const string kQlmPortalSourceName = nameof(QlmPortal);
        private const string _LogCategory = nameof(QlmPortal);
        private const string _LogCode = nameof(_LogCode);
        private const string CALLER = nameof(CALLER);
        private const string MName = nameof(MName);
        private const string CurrentFunctionName = nameof(CurrentFunctionName);
        private const string kIntent = nameof(kIntent) + ": ";
    }
}
