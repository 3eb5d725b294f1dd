/*
 * Defines the license grid's columns as a static table of field name, caption source, display
 * format and widths, and turns that table into grid column components at render time.
 * BuildGridColumns writes a selection column first, then one data column per table row, in table
 * order, so the row order sets the initial column order. Captions come either from a resource
 * lookup through GetResourceString or from the literal text in the row. Only the ActivationKey and
 * ComputerKey columns get a custom cell template; every other column shows its value with the
 * grid's default display.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace QlmPortalNetCore.Components.Pages;

public partial class QlmPortal : ComponentBase, IAsyncDisposable
{
    // Caption is either a resource key (looked up at render time) or a literal text.
    private static readonly (string FieldName, string? CaptionKey, string? Caption, string? DisplayFormat, int MinWidth, string Width)[] GridColumnDefinitions =
    {
        ("FullName", "GridViewDataTextColumnResource3.Caption", null, null, 120, "120px"),
        ("Email", "GridViewDataTextColumnResource4.Caption", null, null, 180, "180px"),
        ("Company", "GridViewDataTextColumnResource5.Caption", null, null, 120, "120px"),
        ("OrganizationName", "GridViewDataTextColumnResource119.Caption", null, null, 160, "160px"),
        ("ProductName", "GridViewDataTextColumnResource6.Caption", null, null, 130, "130px"),
        ("MajorVersion", "GridViewDataTextColumnResource7.Caption", null, null, 110, "110px"),
        ("ActivationKey", "GridViewDataTextColumnResource1.Caption", null, null, 180, "180px"),
        ("ComputerId", "GridViewDataTextColumnResource2.Caption", null, null, 110, "110px"),
        ("ComputerKey", "GridViewDataTextColumnResource11.Caption", null, null, 130, "130px"),
        ("SubscriptionId", "GridViewDataTextColumnResource10.Caption", null, null, 130, "130px"),
        ("MinorVersion", "GridViewDataTextColumnResource8.Caption", null, null, 110, "110px"),
        ("OrderId", "GridViewDataTextColumnResource9.Caption", null, null, 90, "90px"),
        ("OrderDate", "GridViewDataDateColumnResource2.Caption", null, "g", 100, "140px"),
        ("MaintenanceRenewalDate", "GridViewDataDateColumnResource4.Caption", null, "g", 190, "190px"),
        ("SubscriptionExpiryDate", "GridViewDataDateColumnResource6.Caption", null, "g", 180, "180px"),
        ("Revoked", "GridViewDataCheckColumnResource2.Caption", null, null, 90, "90px"),
        ("NumLicenses", "GridViewDataSpinEditColumnResource1.Caption", null, null, 110, "110px"),
        ("AvailableLicenses", "GridViewDataSpinEditColumnResource3.Caption", null, null, 140, "140px"),
        ("GenericLicense", "GridViewDataCheckColumnResource1.Caption", null, null, 130, "130px"),
        ("MaxReleaseCount", null, "Max Release Count", null, 140, "140px"),
        ("ActivationDate", "GridViewDataDateColumnResource3.Caption", null, "g", 130, "140px"),
        ("LastAccessedDate", "GridViewDataDateColumnResource1.Caption", null, "g", 150, "160px"),
        ("CreationDate", "GridViewDataDateColumnResource7.Caption", null, "g", 120, "140px"),
        ("ReleaseDate", "GridViewDataDateColumnResource5.Caption", null, "g", 110, "140px"),
        ("FloatingLicenseLocation", "GridViewDataTextColumnResource13.Caption", null, null, 180, "180px"),
        ("LegacyKey", "GridViewDataTextColumnResource15.Caption", null, null, 100, "100px"),
        ("MaxReleasePeriodInDays", null, "Max Release Period In Days", null, 190, "190px"),
        ("ComputerName", "GridViewDataTextColumnResource12.Caption", null, null, 140, "140px"),
        ("Country", "colCountry.Caption", null, null, 90, "90px"),
        ("ReleaseCount", "GridViewDataSpinEditColumnResource5.Caption", null, null, 120, "120px"),
        ("IncludeInMailList", "GridViewDataCheckColumnResource3.Caption", null, null, 140, "140px"),
        ("FloatingSeats", "GridViewDataSpinEditColumnResource2.Caption", null, null, 120, "120px"),
        ("ActivationCount", "GridViewDataSpinEditColumnResource4.Caption", null, null, 130, "130px"),
        ("PrivacyConsent", null, "Privacy Consent", null, 130, "130px"),
        ("IpAddress", "colIPAddress.Caption", null, null, 100, "120px"),
        ("Phone", "colPhone.Caption", null, null, 90, "120px"),
        ("Fax", "colFax.Caption", null, null, 70, "100px"),
        ("Mobile", "colMobile.Caption", null, null, 90, "120px"),
        ("UserData", "colUserData.Caption", null, null, 100, "100px"),
        ("Comment", "GridViewDataMemoColumnResource2.Caption", null, null, 100, "150px"),
        ("SubscriptionDuration", "colSubscriptionDuration.Caption", null, null, 170, "170px"),
        ("Address1", "colAddress1.Caption", null, null, 100, "150px"),
        ("UserGroup", "GridViewDataComboBoxColumnResource1.Caption", null, null, 100, "120px"),
        ("Address2", "colAddress2.Caption", null, null, 100, "150px"),
        ("State", "colState.Caption", null, null, 80, "100px"),
        ("LicenseModel", "colLicenseModel.Caption", null, null, 120, "120px"),
        ("City", "colCity.Caption", null, null, 80, "120px"),
        ("ComputerType", "colComputerType.Caption", null, null, 130, "130px"),
        ("Zip", "colZip.Caption", null, null, 70, "100px"),
        ("CreatedByUserGroup", "colCreatedByAffiliate.Caption", null, null, 170, "170px"),
        ("EnabledFeatures", "colEnabledFeatures.Caption", null, null, 140, "200px"),
        ("Features", "colFeatures.Caption", null, null, 90, "100px"),
        ("Properties", "colProperties.Caption", null, null, 100, "150px"),
        ("ClientVersion", "GridViewDataTextColumnResource16.Caption", null, null, 120, "120px"),
        ("Notes", null, "Notes", null, 80, "150px"),
        ("EmailDistributionList", "GridViewDataTextColumnResource118.Caption", null, null, 170, "200px"),
    };

    /// <summary>
    /// Called with the builder supplied by the component's rendering, so it runs again on each
    /// render and rebuilds the column list from the table.
    /// </summary>
    private void BuildGridColumns(RenderTreeBuilder builder)
    {
        // The selection column comes before the loop, so it always sits left of every data column.
        builder.OpenComponent<DxGridSelectionColumn>(0);
        // The fixed 40px width is enough for the checkbox and is not taken from the table.
        builder.AddComponentParameter(1, "Width", "40px");
        builder.CloseComponent();

        // Every pass reuses the same sequence numbers (2 to 9). This is the usual pattern for
        // loops in a render tree, because the numbers identify positions in the code, not
        // individual rows.
        foreach (var column in GridColumnDefinitions)
        {
            builder.OpenComponent<DxGridDataColumn>(2);
            builder.AddComponentParameter(3, "FieldName", column.FieldName);
            // A row with a CaptionKey is resolved through GetResourceString, and any Caption in
            // that row is ignored. For example, "FullName" looks up
            // "GridViewDataTextColumnResource3.Caption", while "MaxReleaseCount" has a null key
            // and shows "Max Release Count" as written.
            builder.AddComponentParameter(4, "Caption", column.CaptionKey != null ? GetResourceString(column.CaptionKey) : column.Caption);
            // Only the date rows carry "g", the .NET general short date-and-time pattern. Other
            // columns get no DisplayFormat parameter at all, so the grid's default formatting
            // applies to them.
            if (column.DisplayFormat != null)
                builder.AddComponentParameter(5, "DisplayFormat", column.DisplayFormat);
            // MinWidth is a plain number of pixels, while Width is a CSS string. These can differ:
            // OrderDate starts at "140px" but may shrink to 100.
            builder.AddComponentParameter(6, "MinWidth", column.MinWidth);
            builder.AddComponentParameter(7, "Width", column.Width);

            // Templates are matched by field name, so renaming either row in the table silently
            // drops its custom cell template.
            if (column.FieldName == "ActivationKey")
            {
                // The cast gives the lambda a concrete delegate type. AddAttribute receives it as
                // a value, so without the cast the lambda would have no type to convert to.
                builder.AddAttribute(8, "CellDisplayTemplate", (RenderFragment<GridDataColumnCellDisplayTemplateContext>)(context =>
                {
                    // Each cell's context is passed through unchanged, so
                    // ActivationKeyCellTemplate decides how that cell is rendered.
                    return ActivationKeyCellTemplate(context);
                }));
            }
            else if (column.FieldName == "ComputerKey")
            {
                // This branch uses its own sequence number, 9, separate from the ActivationKey
                // branch's 8, because the two are different places in the code.
                builder.AddAttribute(9, "CellDisplayTemplate", (RenderFragment<GridDataColumnCellDisplayTemplateContext>)(context =>
                {
                    // As with the activation key, each ComputerKey cell is rendered entirely by
                    // ComputerKeyCellTemplate.
                    return ComputerKeyCellTemplate(context);
                }));
            }

            // Closing the component here, after any template attribute, ensures every parameter
            // and attribute added above belongs to this column and not to the next one.
            builder.CloseComponent();
        }
    }
}
