/*
 * Loads the QlmPortal page's data: customer records for the session's affiliate, license install
 * rows for the analytics grid, and stored settings. LoadData and LoadForm set IsActivationPending
 * and call StateHasChanged before work and again in finally, so the busy state shows during
 * loading and clears on every exit path. LoadForm fills a DataLoadContext, runs its fetch, feature
 * and view steps on the thread pool one after another, then copies the results into page fields.
 * Both surface errors through LogEvent and an error popup.
 */
using Microsoft.AspNetCore.Components;
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Threading.Tasks;
using DevExpress.Blazor;
using QlmLicenseLib;
using QlmPortalNetCore.Services;
using System.Web;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal : ComponentBase, IAsyncDisposable
    {
        private async Task LoadData()
        {
            // Rendering before the first await lets the busy indicator appear while the fetch
            // runs.
            IsActivationPending = true;
            StateHasChanged();
            try
            {
                var aid = PortalSession?.AffiliateId;
                // A null session or blank affiliate id skips the fetch but still shows the filter,
                // with an empty list.
                if (string.IsNullOrWhiteSpace(aid))
                {
                    LogEvent("MainPage.aspx.vb", 880, QlmPortalApp.EventType.Error, "DASHBOARD_PAGE_MODEL_ADAPTER_FUNC", "", "Empty");
                    customerRecords = [];
                    IsFilterVisible = true;
                    return;
                }

                var lic = GetPortalApp().GetCachedUserGroup(aid, PortalSession);
                // The validity check gets a no-op callback; an invalid affiliate ends the same way
                // as a missing id.
                if (!AffiliateService.IsAffiliateValid(lic, (Sys) => { }))
                {
                    customerRecords = [];
                    IsFilterVisible = true;
                    return;
                }

                // aid is known to be non-blank here, so the null-forgiving operator is sound.
                customerRecords = await CustomerService.GetAllCustomersAsync(aid!);
                IsFilterVisible = true;
                LogEvent("MainPage.aspx.vb", 880, QlmPortalApp.EventType.Information, "DASHBOARD_PAGE_MODEL_ADAPTER_FUNC", "", $"CİHAZLAR LOAD : {customerRecords.Count} kayıt. aid : {aid ?? "NULL"}");
            }
            catch (Exception ex)
            {
                LogEvent("MainPage.aspx.vb", 881, QlmPortalApp.EventType.Error, "DASHBOARD_PAGE_MODEL_ADAPTER_FUNC", "", "HATASI : " + ex.Message);
                ErrorMessage      = "HATASI : " + ex.Message;
                ShowErrorPopup    = true;
            }
            finally
            {
                // Runs on the early returns too, so the busy flag never stays set.
                IsActivationPending = false;
                StateHasChanged();
            }
        }

    private async Task LoadForm()
    {
        var context = new DataLoadContext();
        context.Page = this;
        IsActivationPending = true;
        StateHasChanged();
        try
        {
            try
            {
                    LogEvent("MainPage.aspx.vb", 884, QlmPortalApp.EventType.Information, "", "", "LoadForm");
                    var qlm = GetPortalApp();
                    context.Context = new QlmServerHelper.QlmContext(qlm.connectionString);
                    context.Analytics = new QlmLicenseLib.QlmAnalytics(qlm.License);
                    context.InstallFilter = BuildDateFilter("1=1", true, true);
                    context.ErrorMessage2 = string.Empty;
                    // Installs is reset so the check after the fetch reflects only this run.
                    context.Installs = null;

                    // Task.Run keeps the fetch off the render thread; if it leaves Installs null
                    // or without tables, the else branch clears the grid.
                    await Task.Run(context.FetchInstalls);

                    if (context.Installs != null && context.Installs.Tables.Count > 0)
                    {
                        var tableContext = new DataTableContext();
                        tableContext.LoadContext = context;
                        string str = BuildDateFilter("1=1", false, true);
                        // The count uses a second filter built with a different second argument
                        // from the install filter.
                        DataViewCount = tableContext.LoadContext.Analytics.QlmLicenseObject.GetNonInstalledOrdersCountEx(string.Empty, str);
                        string LogDataObj = string.Empty;
                        // The column type comes from LogDataObj.GetType(), which is string, and
                        // the column is added to the first table before the feature and view steps
                        // run.
                        DataColumn Col = new DataColumn("Sıra No", LogDataObj.GetType());
                        Col.DefaultValue = string.Empty;
                        tableContext.LoadContext.Installs.Tables[0].Columns.Add(Col);

                        // Each step is awaited before the next, so the view is built only after
                        // features are populated.
                        await Task.Run(tableContext.LoadContext.PopulateEnabledFeatures2);

                        tableContext.DataViewRecords = null;
                        await Task.Run(tableContext.LoadDataView);

                        DataViewSource = tableContext.LoadContext.Installs;
                        DataViewRecords = tableContext.DataViewRecords;
                        IsDataViewLoading = true;
                        string v_Desc = $"Gösterilecek firmaListe : {DataViewRecords.Count} kayıt. firmaDetayListe : {DataViewCount}";
                        LogEvent("MainPage.aspx.vb", 885, QlmPortalApp.EventType.Information, "", "", v_Desc);
                    }
                    else
                    {
                        DataViewRecords = [];
                        DataViewSource = null;
                        // ErrorMessage2 is appended, so any message left by the fetch reaches the
                        // log.
                        LogEvent("MainPage.aspx.vb", 886, QlmPortalApp.EventType.Warning, "", "", "Yüklenecek kayıt yok aid : " + context.ErrorMessage2);
                    }
            }
            catch (Exception LogData)
            {
                LogEvent("MainPage.aspx.vb", 887, QlmPortalApp.EventType.Error, "", "", $"Hata: {LogData.Message}");
                ErrorMessage   = $"Hata: {LogData.Message}";
                ShowErrorPopup = true;
                // On failure the grid is cleared rather than left showing earlier data.
                DataViewRecords = [];
                DataViewSource = null;
            }
        }
        finally
        {
            IsActivationPending = false;
            StateHasChanged();
        }
    }

        private async Task LoadStoredSettings()
        {
            try
            {
                LogEvent("MainPage.aspx.vb", 882, QlmPortalApp.EventType.Information, "", "", "LoadStoredSettings");
                // The three steps run in order; an exception stops the remaining steps and is only
                // logged, with no popup or busy-flag change.
                await LoadDataAsync3();
                await ApplySettingsAsync();
                await RefreshGridAsync();
            }
            catch (Exception ex)
            {
                LogEvent("MainPage.aspx.vb", 883, QlmPortalApp.EventType.Error, "", "", $"LoadStoredSettings hatası: {ex.Message}");
            }
        }
    }
}
