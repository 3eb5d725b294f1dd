// Written for the build: the closure a property row's edit template is built with holds the control and the edit
// context (QlmCreateLicenseControl.6 sets them, .7 renders with them); no piece declared them.
using DevExpress.Blazor;

namespace QlmPortalNetCore.Components.Shared
{
    public partial class QlmCreateLicenseControl
    {
        private sealed partial class EditTemplateClosure
        {
            internal QlmCreateLicenseControl Owner;
            internal GridDataColumnCellEditTemplateContext EditContext;
        }
    }
}
