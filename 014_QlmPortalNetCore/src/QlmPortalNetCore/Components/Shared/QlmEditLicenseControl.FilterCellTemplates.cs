// Written for the build: the category filter cell is created with the control and the grid's filter-row context
// (QlmEditLicenseControl.6 sets them, .8 renders with them); no piece declared them.
using DevExpress.Blazor;

namespace QlmPortalNetCore.Components.Shared
{
    public partial class QlmEditLicenseControl
    {
        private sealed partial class CategoryFilterCellTemplate
        {
            internal QlmEditLicenseControl Owner { get; set; }
            internal GridDataColumnFilterRowCellTemplateContext FilterContext { get; set; }
        }
    }
}
