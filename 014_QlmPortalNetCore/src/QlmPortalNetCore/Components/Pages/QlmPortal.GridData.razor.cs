/*
 * Supplies the portal page's install grid and chart, and maps dialog and selection state onto
 * shorter-lived page fields. LoadGridData fills CachedDataSet once, from the installs query plus a
 * string column that a database helper fills. Later calls return the cached copy until something
 * sets it back to null. The property wrappers read and write other partial-class fields, so a
 * change through either name is seen through both. IsCustomerGridEnabled is derived from six of
 * these flags.
 */
namespace QlmPortalNetCore.Components.Pages
{
    using DevExpress.Blazor;
    using QlmPortalNetCore.Services;
    using QlmServerHelper;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    public partial class QlmPortal
    {
        /// <summary>
        /// Returns the cached DataSet, loading it only while CachedDataSet is null. The result can
        /// be null after a failed load.
        /// </summary>
        public System.Data.DataSet LoadGridData()
        {
            string sFilter = default!;
            string ams = default!;
            string columnTypeSample = default!;
            DataColumn colDetails = default!;
            string ConcatenatedFlags = default!;

            try
            {
                var context = new QlmServerHelper.QlmContext(this.GetPortalApp().connectionString);

                // Everything below runs once per cache fill. A non-null cache skips the analytics
                // queries entirely.
                if (CachedDataSet == null)
                {
                    Analytics = new QlmLicenseLib.QlmAnalytics(
                    GetPortalApp().License);
                    // The two BuildDateFilter calls differ only in the second argument. One filter
                    // feeds the installs query and the other feeds the order count.
                    sFilter = BuildDateFilter(
                        ResourceStrings.GetString(131013),
                        true,
                        true);
                    CachedDataSet = this.Analytics.GetInstalls(
                        sFilter,
                        out string sErrorMessage);

                    ams = BuildDateFilter(
                        ResourceStrings.GetString(131013),
                        false,
                        true);
                    // GridRowCount comes from the order count, not from the number of rows in the
                    // loaded table.
                    GridRowCount = Analytics.QlmLicenseObject.GetNonInstalledOrdersCountEx(
                        string.Empty,
                        ams);

                    columnTypeSample = string.Empty;
                    // Calling GetType on an empty string gives System.String, so the added column
                    // holds text.
                    colDetails = new DataColumn(ResourceStrings.GetString(131038), columnTypeSample.GetType());
                    // An empty-string default means existing rows hold "" rather than DBNull until
                    // the helper writes them.
                    colDetails.DefaultValue = string.Empty;
                    // The column must exist before the next call, which fills it by the same
                    // resource-string name.
                    CachedDataSet.Tables[0].Columns.Add(colDetails);

                    ConcatenatedFlags = string.Empty;
                    QlmServerUtils.QlmDbUtils.PopulateEnabledFeatures(
                        context,
                        CachedDataSet.Tables[0],
                        ResourceStrings.GetString(131038),
                        ResourceStrings.GetString(130862),
                        ResourceStrings.GetString(130868),
                        ResourceStrings.GetString(130824),
                        ref ConcatenatedFlags);
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceError(e.ToString());
                // Clearing the cache makes the next call retry the full load instead of returning
                // a half-built DataSet.
                CachedDataSet = null;
            }

            return CachedDataSet;
        }

        private void ApplyPointColor(ChartSeriesPointCustomizationSettings settings)
        {
            // Only the first data item of the point is used, and it must be a ChartDataPoint or
            // the cast throws. Its Color is an HTML string, for example "#FF0000" gives red.
            QlmPortal.ChartDataPoint Point = (QlmPortal.ChartDataPoint)settings.Point.DataItems.First();
            settings.PointAppearance.Color = System.Drawing.ColorTranslator.FromHtml(Point.Color);
        }

        private bool ShowCreateCustomer
        {
            get => IsSettingsOpen;
            set => IsSettingsOpen = value;
        }

        private bool ShowEditCustomer
        {
            get => IsDetailOpen;
            set => IsDetailOpen = value;
        }

        private CustomerService.CustomerRecord? SelectedCustomerToEdit
        {
            get => SelectedCustomer;
            set => SelectedCustomer = value;
        }

        private bool ShowDeleteCustomer
        {
            get => IsCustomerPopupOpen;
            set => IsCustomerPopupOpen = value;
        }

        private CustomerService.CustomerRecord? SelectedCustomerToDelete
        {
            get => CustomerForEdit;
            set => CustomerForEdit = value;
        }

        private bool ShowOrganizations
        {
            get => IsEditing;
            set => IsEditing = value;
        }

        private bool ShowRestoreCustomersLayout
        {
            get => IsLoaded;
            set => IsLoaded = value;
        }

        private bool ShowCustomerFilterBuilder
        {
            get => HasLicenseChanges;
            set => HasLicenseChanges = value;
        }

        /// <summary>
        /// The setter calls StateHasChanged so the component re-renders whenever the selection is
        /// replaced.
        /// </summary>
        private IReadOnlyList<object>? SelectedCustomerItems
        {
            get => PendingItems;
            set
            {
                PendingItems = value;
                StateHasChanged();
            }
        }

        /// <summary>
        /// True only when none of the six dialog or panel flags is set. Opening any one of them
        /// disables the grid.
        /// </summary>
        private bool IsCustomerGridEnabled => !(ShowCreateCustomer ||
            ShowEditCustomer ||
            ShowDeleteCustomer ||
            ShowOrganizations ||
            ShowCustomerFilterBuilder ||
            ShowRestoreCustomersLayout);

        /// <summary>
        /// Reads and writes SelectedLicenseId, so the two names always hold the same value.
        /// </summary>
        private int? _lastSelectedCustomerId
        {
            get => SelectedLicenseId;
            set => SelectedLicenseId = value;
        }
    }
}
