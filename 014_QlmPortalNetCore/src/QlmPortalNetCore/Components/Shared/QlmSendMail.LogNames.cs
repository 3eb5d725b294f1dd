// Written for the build: the log source and category of the mail component, which its pieces log under and no
// piece holds (the component's class name).
namespace QlmPortalNetCore.Components.Shared
{
    public partial class QlmSendMail
    {
        private const string clsSource = nameof(QlmSendMail);
        private const string logMsgSource = nameof(QlmSendMail);
    }
}
