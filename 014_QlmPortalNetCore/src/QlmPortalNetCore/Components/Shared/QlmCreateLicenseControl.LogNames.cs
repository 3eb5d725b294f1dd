// Written for the build: the log source the licence-creation control's pieces write under and no piece holds (the
// control's class name).
namespace QlmPortalNetCore.Components.Shared
{
    public partial class QlmCreateLicenseControl
    {
        private const string Name = nameof(QlmCreateLicenseControl);
    }
}
