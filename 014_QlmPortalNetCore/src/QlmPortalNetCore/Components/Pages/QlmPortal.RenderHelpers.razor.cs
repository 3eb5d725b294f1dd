/*
 * Supplies the QlmPortal page's helper pieces. Static predicates find customers, installs,
 * properties and license records. RenderFragment builders produce DevExpress grid summaries,
 * activation-log detail rows, per-row radio and edit cells, and chart tooltips. Two methods apply
 * a saved grid layout and then write a log entry. Key comparisons ignore case, and several strip
 * dashes first, so a key with or without hyphens can still match. The detail-row builder looks up
 * the activation logs for a license and wires the nested grid's layout loading, layout saving and
 * element customization to other members of this partial class.
 */
using DevExpress.Blazor;
using DevExpress.Data;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using QlmLicenseLib;
using QlmPortalNetCore.Services;
using QlmServerUtils;
using System.Collections;
using System.Data;
using System.Reflection;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal : ComponentBase, IAsyncDisposable
    {
        /// <summary>
        /// Scope attribute name that the tooltip builders place, with no value, on every element
        /// they emit, so scoped styles written for this component also reach markup built in code.
        /// </summary>
        private const string CssScope = "b-jw8ss7ice5";

        /// <summary>
        /// Returns a fragment that declares one Count summary item for the given field; the
        /// sequence numbers are fixed because the fragment always emits the same shape.
        /// </summary>
        private static RenderFragment BuildCountSummary(string fieldName) => builder =>
        {
            builder.OpenComponent<DxGridSummaryItem>(0);
            builder.AddComponentParameter(1, "SummaryType", GridSummaryItemType.Count);
            builder.AddComponentParameter(2, "FieldName", fieldName);
            builder.CloseComponent();
        };

        private static bool MatchesEmail(CustomerService.CustomerRecord customer, string email)
        {
            return customer.Email != null && customer.Email.Equals(email, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Uses lifted nullable equality, so a null customerId matches only a record whose
        /// CustomerID is also null.
        /// </summary>
        private static bool MatchesCustomerId(CustomerService.CustomerRecord customer, int? customerId)
        {
            return customer.CustomerID == customerId;
        }

        private static bool MatchesPropertyName(PropertyInfo property, string propertyName)
        {
            return string.Equals(property.Name, propertyName, StringComparison.OrdinalIgnoreCase);
        }

        private static bool MatchesInstallId(DataViewRecord record, string installId)
        {
            return record.InstallID != null && record.InstallID.Equals(installId, StringComparison.OrdinalIgnoreCase);
        }

        private static bool MatchesKey(LicenseInfoService.LicenseRecord license, string key)
        {
            return license.ActivationKey != null && license.ActivationKey.Equals(key, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Only the stored key loses its dashes, so the caller must pass the key already dashless:
        /// a stored "AB-CD" matches "abcd" but not "AB-CD".
        /// </summary>
        private static bool MatchesDashlessKey(LicenseInfoService.LicenseRecord license, string key)
        {
            return license.ActivationKey != null && license.ActivationKey.Replace("-", "").Equals(key, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Dashes are removed from the stored key before lookup, and membership uses the set's own
        /// comparer, so whether case matters depends on how keys was built.
        /// </summary>
        private static bool ContainsDashlessKey(LicenseInfoService.LicenseRecord license, HashSet<string> keys)
        {
            return license.ActivationKey != null && keys.Contains(license.ActivationKey.Replace("-", ""));
        }

        /// <summary>
        /// Both keys lose their dashes before a case-insensitive compare, so "ab-cd" and "ABCD"
        /// match; a license with no key never matches.
        /// </summary>
        private static bool MatchesLogKey(LicenseInfoService.LicenseRecord license, ActivationLog log)
        {
            if (license.ActivationKey != null)
            {
                // If the log's key is null, the right side is null and Equals returns false.
                return license.ActivationKey.Replace("-", "").Equals(log.ActivationKey?.Replace("-", ""), StringComparison.OrdinalIgnoreCase);
            }
            return false;
        }

        /// <summary>
        /// The threshold is a double, so a count of 5 passes a threshold of 4.5 but not 5.5;
        /// IsBelowThreshold is its exact complement.
        /// </summary>
        private static bool IsAtLeastThreshold(KeyValuePair<string, int> pair, double threshold)
        {
            return pair.Value >= threshold;
        }

        private static bool IsBelowThreshold(KeyValuePair<string, int> pair, double threshold)
        {
            return pair.Value < threshold;
        }

        /// <summary>
        /// Expects installs to hold at least one table, since only Tables[0] is handed on to have
        /// its enabled features filled in.
        /// </summary>
        private static void PopulateInstallFeatures(QlmServerHelper.QlmContext context, DataSet installs)
        {
            string error = string.Empty;
            // The resource-string arguments are passed as looked up; error text comes back through
            // the ref parameter and is not examined here.
            QlmDbUtils.PopulateEnabledFeatures(context, installs.Tables[0], ResourceStrings.GetString(111754), ResourceStrings.GetString(111845), ResourceStrings.GetString(111859), ResourceStrings.GetString(111815), ref error);
        }

        /// <summary>
        /// grid2 receives the layout before the informational event is logged, so the log entry
        /// follows a finished load; LoadSecondaryLayoutAndLog does the same for grid with its own
        /// event strings.
        /// </summary>
        private void LoadPrimaryLayoutAndLog(GridPersistentLayout layout)
        {
            grid2.LoadLayout(layout);
            LogEvent(ResourceStrings.GetString(112021), BlobArrayReader.GetInt32(808), QlmPortalApp.EventType.Information, ResourceStrings.GetString(111914), "", ResourceStrings.GetString(111875));
        }

        private void LoadSecondaryLayoutAndLog(GridPersistentLayout layout)
        {
            grid.LoadLayout(layout);
            LogEvent(ResourceStrings.GetString(112061), BlobArrayReader.GetInt32(809), QlmPortalApp.EventType.Information, ResourceStrings.GetString(109377), "", ResourceStrings.GetString(109406));
        }

        /// <summary>
        /// Builds the expandable detail for one license: a container div holding either an info
        /// notice when its key has no activation logs, or a heading with the log count above a
        /// nested grid of those logs.
        /// </summary>
        private RenderFragment BuildDetailRow(LicenseInfoService.LicenseRecord license) => builder =>
        {
            // Sequence numbers come from a running counter, so each frame emitted in one render
            // gets a distinct, increasing number.
            int seq = 0;
            builder.OpenElement(seq++, "div");
            builder.AddAttribute(seq++, "class", "detail-row-container");
            builder.AddAttribute(seq++, "style", "background-color: inherit; padding: 20px; overflow-x: auto; border-top: none;");
            // A null result and an empty list are treated alike, and both lead to the notice.
            ArrayList logs = FindLicenseByKey(license.ActivationKey);
            if (logs == null || logs.Count == 0)
            {
                builder.OpenElement(seq++, "div");
                builder.AddAttribute(seq++, "class", "alert alert-info");
                builder.AddAttribute(seq++, "style", "border: 1px solid rgba(128, 128, 128, 0.3);");
                builder.AddContent(seq++, "No activation logs found for this license.");
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(seq++, "h6");
                builder.AddAttribute(seq++, "class", "mb-3");
                builder.AddAttribute(seq++, "style", "color: inherit; margin-bottom: 10px;");
                // The count comes from the same list bound to the grid, e.g. 3 logs give
                // "Activation Log (3 activation(s))".
                builder.AddContent(seq++, $"Activation Log ({logs.Count} activation(s))");
                builder.CloseElement();
                builder.OpenComponent<DxGrid>(seq++);
                builder.AddAttribute(seq++, "Data", logs);
                builder.AddAttribute(seq++, "CssClass", "activation-log-grid");
                builder.AddAttribute(seq++, "ShowFilterRow", false);
                builder.AddAttribute(seq++, "ShowGroupPanel", false);
                builder.AddAttribute(seq++, "ShowColumnChooser", true);
                builder.AddAttribute(seq++, "ColumnResizeMode", GridColumnResizeMode.NextColumn);
                builder.AddAttribute(seq++, "AllowColumnReorder", true);
                builder.AddAttribute(seq++, "AllowColumnResize", true);
                builder.AddAttribute(seq++, "PagerVisible", false);
                // With the pager hidden, this large page size keeps all logs on one scrolling page
                // inside the fixed 400px height.
                builder.AddAttribute(seq++, "PageSize", 10000);
                builder.AddAttribute(seq++, "Height", "400px");
                builder.AddAttribute(seq++, "SelectionMode", GridSelectionMode.Single);
                builder.AddAttribute(seq++, "AllowSelectRowByClick", true);
                builder.AddAttribute(seq++, "AutoCollapseDetailRow", false);
                // Both layout handlers capture this license's key, so each nested grid loads and
                // saves its layout under its own key rather than one shared entry.
                builder.AddAttribute(seq++, "LayoutAutoLoading", new Func<GridPersistentLayoutEventArgs, Task>(e => Task.Run(() => ApplyPersistedLayout(e, license.ActivationKey))));
                builder.AddAttribute(seq++, "LayoutAutoSaving", new Func<GridPersistentLayoutEventArgs, Task>(e => Task.Run(() => ApplyPersistedLayoutAsync(e, license.ActivationKey))));
                builder.AddAttribute(seq++, "CustomizeElement", new Action<GridCustomizeElementEventArgs>(CustomizeGridElement));
                builder.AddAttribute(seq++, "Columns", new RenderFragment(BuildActivationColumns));
                builder.CloseComponent();
            }
            builder.CloseElement();
        };

        /// <summary>
        /// Every radio shares one name, so the browser keeps at most one checked across all
        /// activation-log rows; isSelected sets the initial state, and a click calls
        /// SelectLicenseRecord for this log.
        /// </summary>
        private RenderFragment BuildRadio(ActivationLog log, bool isSelected) => radioBuilder =>
        {
            int seq = 0;
            radioBuilder.OpenElement(seq++, "input");
            radioBuilder.AddAttribute(seq++, "type", "radio");
            radioBuilder.AddAttribute(seq++, "name", "activation-log-selection");
            radioBuilder.AddAttribute(seq++, "checked", isSelected);
            radioBuilder.AddAttribute(seq++, "style", "cursor: pointer; margin: 0;");
            // The EventCallback is created against this component, so the page re-renders after
            // the selection handler runs.
            radioBuilder.AddAttribute(seq++, "onclick", EventCallback.Factory.Create(this, () => SelectLicenseRecord(log)));
            radioBuilder.CloseElement();
        };

        /// <summary>
        /// Renders an "Edit" link for one log; the href does nothing, so only the click handler,
        /// BeginEditLicense, acts.
        /// </summary>
        private RenderFragment BuildEditLink(ActivationLog log) => editBuilder =>
        {
            int seq = 0;
            editBuilder.OpenElement(seq++, "a");
            editBuilder.AddAttribute(seq++, "href", "javascript:void(0)");
            editBuilder.AddAttribute(seq++, "style", "text-decoration: none; font-size: 0.8rem; color: inherit;");
            editBuilder.AddAttribute(seq++, "onclick", EventCallback.Factory.Create(this, () => BeginEditLicense(log)));
            // These inline mouse handlers toggle the underline in the browser without a round trip
            // to the server.
            editBuilder.AddAttribute(seq++, "onmouseover", "this.style.textDecoration='underline'");
            editBuilder.AddAttribute(seq++, "onmouseout", "this.style.textDecoration='none'");
            editBuilder.AddContent(seq++, "Edit");
            editBuilder.CloseElement();
        };

        /// <summary>
        /// Shows "-" for a null log, for an unset expiry equal to DateTime.MinValue, or for any
        /// date not later than IsUtils.IsDate.MinAspValue; any other date is formatted as
        /// year-month-day with dashes.
        /// </summary>
        private static RenderFragment BuildOfflineExpiryCell(ActivationLog log) => dateBuilder =>
        {
            if (log != null && log.OfflineExpiryDate != DateTime.MinValue && log.OfflineExpiryDate > IsUtils.IsDate.MinAspValue)
            {
                dateBuilder.AddContent(0, log.OfflineExpiryDate.ToString("yyyy-MM-dd"));
                return;
            }
            dateBuilder.AddContent(0, "-");
        };

        /// <summary>
        /// The tooltip shows the point's argument on one line and its value in bold followed by "
        /// avg days".
        /// </summary>
        private static RenderFragment BuildAverageDaysTooltip(ChartTooltipData data) => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "padding: 8px;");
            builder.AddAttribute(2, CssScope);
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, CssScope);
            builder.AddContent(5, data.Point.Argument);
            builder.CloseElement();
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, CssScope);
            builder.OpenElement(8, "strong");
            builder.AddAttribute(9, CssScope);
            builder.AddContent(10, data.Point.Value);
            builder.CloseElement();
            builder.AddContent(11, " avg days");
            builder.CloseElement();
            builder.CloseElement();
        };

        /// <summary>
        /// Shared tooltip layout with the argument in bold on top and the value plus unit below;
        /// the unit is appended as given and carries its own leading space, e.g. value 42 with "
        /// installs" gives "42 installs".
        /// </summary>
        private static RenderFragment BuildCountTooltip(ChartTooltipData data, string unit) => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "padding: 8px;");
            builder.AddAttribute(2, CssScope);
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, CssScope);
            builder.OpenElement(5, "strong");
            builder.AddAttribute(6, CssScope);
            builder.AddContent(7, data.Point.Argument);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, CssScope);
            builder.AddContent(10, data.Point.Value);
            builder.AddContent(11, unit);
            builder.CloseElement();
            builder.CloseElement();
        };

        /// <summary>
        /// The installs and licenses tooltips differ only in the unit text passed to
        /// BuildCountTooltip.
        /// </summary>
        private static RenderFragment BuildInstallsTooltip(ChartTooltipData data) => BuildCountTooltip(data, " installs");

        private static RenderFragment BuildLicensesTooltip(ChartTooltipData data) => BuildCountTooltip(data, " licenses");
    }
}
