/*
 * Handles chart page changes, analytics tab selection, pending grid filters and the success and
 * error popups for the portal page. A chart page change stores the page number, notifies the
 * browser through JS and may show the create-customer view before selecting the tab. An analytics
 * tab reloads only when its cached snapshot is missing or stale, then saves a new snapshot. Most
 * steps write a diagnostic event, and each method ends by calling StateHasChanged so the page
 * re-renders.
 */
using DevExpress.Data.Filtering;
using Microsoft.JSInterop;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal
    {
        private async Task OnChartPageChanged(int Value)
        {
            // ApplyPendingFilterAsync reads ActivationCount later, so it must hold the latest page
            // number.
            ActivationCount = Value;

            try
            {
                // This JS call is best-effort. A JSDisconnectedException is swallowed silently,
                // any other exception is logged as a warning, and the method carries on in both
                // cases.
                await JS.InvokeAsync<object>("SayTitle", "Page Changed", Value.ToString());
                LogEvent("QLM.PortalLib.Common.Diag.Event", 935, QlmPortalApp.EventType.Information, "Connection Request", "", $"Message: chart page changed to {Value}");
            }
            catch (Microsoft.JSInterop.JSDisconnectedException)
            {
            }
            catch (Exception ex)
            {
                LogEvent("QLM.PortalLib.Common.Diag.Event", 936, QlmPortalApp.EventType.Warning, "Connection Request", "", "Failed at JS call in OnChartPageChanged() with exception: " + ex.Message);
            }

            // Page 1 opens the create-customer view only while the filter panel is hidden.
            if (Value == 1 && !IsFilterVisible)
            {
                await ShowCreateCustomerAsync();
            }

            await SelectTabAsync2(Value);

            StateHasChanged();
        }

        private async Task ApplyPendingFilterAsync(bool reload)
        {
            // Uses the same page-1 rule as OnChartPageChanged, but only when the caller asks for a
            // reload.
            if (reload && ActivationCount == 1 && !IsFilterVisible)
            {
                await ShowCreateCustomerAsync();
                StateHasChanged();
            }

            if (TooltipCriteria is not null && grid2 is not null)
            {
                // TooltipCriteria is cleared before it is applied, so it takes effect once. Later
                // calls do nothing until it is set again. The grid and the filter panel both
                // receive the same criteria.
                CriteriaOperator criteria = TooltipCriteria;
                TooltipCriteria = null;
                grid2.SetFilterCriteria(criteria);
                FilterPanelCriteria = criteria;
                LogEvent("QLM.PortalLib.Common.Diag.Event", 937, QlmServerUtils.QlmApp.EventType.Information, "Filter", "", $"Message: filter criteria applied: {criteria}");
            }

            await Task.CompletedTask;
        }

        private async Task SelectAnalyticsTabAsync(int tabIndex)
        {
            SelectedYear = tabIndex;
            // AnalyticsTabs is indexed before any range check, so tabIndex must be a valid index
            // or this line throws.
            LogEvent("QLM.PortalLib.Common.Diag.Event", 938, QlmPortalApp.EventType.Information, "Analytics", "", "Message: analytics tab selected: " + AnalyticsTabs[tabIndex]);

            bool needsReload = false;
            string snapshotKey = GetSnapshotKey();

            // A tab counts as stale when it has no cache entry, or when its stored models text or
            // installation date differs from the current values. For example, if tab 2 is cached
            // but DefaultFilter has since changed, tab 2 reloads.
            if (ActivationCache.TryGetValue(tabIndex, out var entry))
            {
                if (entry.LicenseModels != GetSortedModelsText() || entry.InstallationDate != DefaultFilter)
                {
                    needsReload = true;
                    LogEvent("QLM.PortalLib.Common.Diag.Event", 939, QlmPortalApp.EventType.Information, "Analytics", "", "Message: analytics tab " + AnalyticsTabs[tabIndex] + " is out of date");
                }
            }
            else
            {
                needsReload = true;
            }

            if (needsReload)
            {
                // Tabs 0 to 6 each run their own loader and then save a snapshot, so the next
                // visit skips the reload. Any other index loads nothing and caches nothing.
                switch (tabIndex)
                {
                    case 0:
                        await PersistTabAsync();
                        SaveTabSnapshot(tabIndex);
                        break;
                    case 1:
                        await ConfirmAsync();
                        SaveTabSnapshot(tabIndex);
                        break;
                    case 2:
                        await CheckLicenseAsync();
                        SaveTabSnapshot(tabIndex);
                        break;
                    case 3:
                        await ApplyFilterAsync();
                        SaveTabSnapshot(tabIndex);
                        break;
                    case 4:
                        await SyncPagesAsync();
                        SaveTabSnapshot(tabIndex);
                        break;
                    case 5:
                        await SaveCustomerAsync();
                        SaveTabSnapshot(tabIndex);
                        break;
                    case 6:
                        await RefreshDataAsync();
                        SaveTabSnapshot(tabIndex);
                        break;
                    default:
                        break;
                }
            }

            StateHasChanged();
        }

        private async Task UpdateSuccessMessagePopupSetting(string sMessage)
        {
            SuccessMessage = sMessage;

            ShowSuccessPopup = true;

            StateHasChanged();

            string lastKey = _lastActivatedLicenseKey;
            // Only the last four characters of the key are logged, after four asterisks. For
            // example, "ABCD-1234" is logged as "****1234". A key of four characters or fewer is
            // logged whole after the asterisks.
            string maskedKey = string.IsNullOrEmpty(lastKey) ? "" : "****" + lastKey.Substring(Math.Max(0, lastKey.Length - 4));
            LogEvent("QLM.PortalLib.Common.Diag.Event", 934, QlmServerUtils.QlmApp.EventType.Information, "Connection Request", "", string.Concat("Message: ", sMessage, ". Key: ", maskedKey));
        }

        private async Task UpdateErrorMessagePopupSetting(string sMessage)
        {
            ErrorMessage = sMessage;

            ShowErrorPopup = true;

            StateHasChanged();

            LogEvent("QLM.PortalLib.Common.Diag.Event", 940, QlmServerUtils.QlmApp.EventType.Error, "Connection Request", "", string.Concat("Message: ", sMessage));
        }
    }
}
