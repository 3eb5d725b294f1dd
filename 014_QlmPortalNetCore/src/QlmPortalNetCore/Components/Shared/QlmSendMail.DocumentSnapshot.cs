// Written for the build: the snapshot of the editor's document that the mail component takes when it switches
// tabs holds the exported document and its HTML (QlmSendMail.cs sets and reads them, .7 converts); no piece
// declared them.
namespace QlmPortalNetCore.Components.Shared
{
    public partial class QlmSendMail
    {
        private sealed partial class DocumentSnapshot
        {
            internal byte[] DocumentBytes;
            internal string Html;
        }
    }
}
