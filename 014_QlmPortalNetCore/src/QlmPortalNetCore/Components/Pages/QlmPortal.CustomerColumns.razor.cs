/*
 * Builds the render-tree content for the portal's customer grid: a selection column first, then
 * one data column for each row of a fixed table of field name, caption, widths, optional display
 * format and visibility. Most captions come from GetResourceString, and a few are literal text.
 * SetGridReference keeps the grid instance that the markup hands back in the shared grid field.
 * CreateFilterTemplate returns a fragment that draws a funnel image, whose path comes from
 * ResolveImagePath.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.EntityFrameworkCore;
using DevExpress.Blazor;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal : ComponentBase, IAsyncDisposable
    {
        /// <summary>
        /// Writes into the caller's builder, so it has to run where the grid expects its column
        /// content.
        /// </summary>
        private void BuildColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DxGridSelectionColumn>(0);
            builder.AddComponentParameter(1, "Width", "40px");
            builder.CloseComponent();

            // Each row becomes one column, and the array order is the column order on screen. A
            // null DisplayFormat means no format parameter is passed, and only a false Visible is
            // passed on.
            var columns = new (string FieldName, string Caption, int MinWidth, string Width, string DisplayFormat, bool Visible)[]
            {
                ("FullName", GetResourceString("GridViewDataTextColumnResource101.Caption"), 150, "150px", null, true),
                ("Email", GetResourceString("GridViewDataTextColumnResource102.Caption"), 180, "200px", null, true),
                ("EmailDistributionList", GetResourceString("GridViewDataTextColumnResource118.Caption"), 200, "220px", null, true),
                ("OrganizationName", GetResourceString("GridViewDataTextColumnResource119.Caption"), 150, "150px", null, true),
                ("Company", GetResourceString("GridViewDataTextColumnResource106.Caption"), 150, "150px", null, true),
                ("Phone", GetResourceString("GridViewDataTextColumnResource103.Caption"), 120, "130px", null, true),
                ("Mobile", GetResourceString("GridViewDataTextColumnResource105.Caption"), 120, "130px", null, true),
                ("Country", GetResourceString("GridViewDataTextColumnResource110.Caption"), 100, "120px", null, true),
                ("State", GetResourceString("GridViewDataTextColumnResource109.Caption"), 120, "130px", null, true),
                ("City", GetResourceString("GridViewDataTextColumnResource113.Caption"), 100, "120px", null, true),
                ("Zip", GetResourceString("GridViewDataTextColumnResource112.Caption"), 120, "130px", null, true),
                ("Address1", GetResourceString("GridViewDataTextColumnResource107.Caption"), 150, "180px", null, true),
                ("Address2", GetResourceString("GridViewDataTextColumnResource108.Caption"), 150, "180px", null, true),
                ("Fax", GetResourceString("GridViewDataTextColumnResource104.Caption"), 100, "120px", null, true),
                ("IncludeInMailList", GetResourceString("GridViewDataTextColumnResource114.Caption"), 160, "170px", null, true),
                ("CreatedByUserGroup", GetResourceString("colCreatedByAffiliate.Caption"), 180, "190px", null, true),
                ("Notes", GetResourceString("GridViewDataTextColumnResource115.Caption"), 150, "200px", null, true),
                ("CustomerID", GetResourceString("GridViewDataTextColumnResource116.Caption"), 100, "110px", null, false),
                ("PrivacyConsent", "Privacy Consent", 130, "140px", null, true),
                ("PrivacyConsentLastUpdate", "Privacy Consent Last Update", 210, "220px", "g", true),
                ("UserData", GetResourceString("colUserData.Caption"), 120, "150px", null, true),
                ("ExternalID", "External ID", 120, "140px", null, true),
            };

            foreach (var column in columns)
            {
                // The region gives each pass its own sequence-number scope, so sequence numbers 0
                // to 6 can repeat on every iteration without clashing when Blazor diffs the tree.
                builder.OpenRegion(2);
                builder.OpenComponent<DxGridDataColumn>(0);
                builder.AddComponentParameter(1, "FieldName", column.FieldName);
                builder.AddComponentParameter(2, "Caption", column.Caption);
                // Only PrivacyConsentLastUpdate has a format, "g", the general date/time pattern.
                // Every other column gets no DisplayFormat parameter.
                if (column.DisplayFormat != null)
                {
                    builder.AddComponentParameter(3, "DisplayFormat", column.DisplayFormat);
                }
                builder.AddComponentParameter(4, "MinWidth", column.MinWidth);
                builder.AddComponentParameter(5, "Width", column.Width);
                // Only the CustomerID row is false, so it is the only column that receives Visible
                // = false. The rest keep the grid's default.
                if (!column.Visible)
                {
                    builder.AddComponentParameter(6, "Visible", false);
                }
                builder.CloseComponent();
                builder.CloseRegion();
            }
        }

        /// <summary>
        /// The cast throws if the captured value is not a DxGrid. Other members of the class read
        /// the grid field that is stored here.
        /// </summary>
        private void SetGridReference(object value)
        {
            grid = (DxGrid)value;
        }

        private RenderFragment CreateFilterTemplate(RenderFragment context)
        {
            // The lambda runs each time the fragment renders, so the image path is resolved at
            // render time and not when the template is created.
            return builder =>
            {
                // The same bare attribute is added to both the outer element and the image, so
                // both elements carry it.
                builder.OpenElement(0, "ContentTemplate");
                builder.AddAttribute(1, "b-jw8ss7ice5");
                builder.OpenElement(2, "img");
                builder.AddAttribute(3, "src", ResolveImagePath("/images/funnel.png"));
                builder.AddAttribute(4, "alt", "Filter");
                builder.AddAttribute(5, "style", "width: 20px; height: 20px;");
                builder.AddAttribute(6, "b-jw8ss7ice5");
                builder.CloseElement();
                builder.CloseElement();
            };
        }
    }
}
