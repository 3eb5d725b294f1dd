/*
 * Handles the portal page's UI events. Picking a key sets the default filter and runs pending
 * work. A language change stores the new language, then forces a full reload through a redirect
 * URL built from a chosen culture. A changed grid layout is saved as JSON, named after the current
 * activation count. Other handlers set a loading flag from the grid's group count, activate a
 * license and clear its selection state, or process the queue. Failures while switching language
 * or saving a layout are logged, not rethrown.
 */
using System;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Http;

namespace QlmPortalNetCore.Components.Pages
{
  public partial class QlmPortal : ComponentBase, IAsyncDisposable
  {
    private async Task OnKeyChanged(string key)
    {
      // The filter is set before the pending operation runs, so that operation sees the new key.
      DefaultFilter = key;
      LogEvent(ResourceStrings.GetString(77364), 983, QlmPortalApp.EventType.Debug, ResourceStrings.GetString(77381), "", ResourceStrings.GetString(77731) + key);
      await RunPendingOperationAsync();
    }
    private async void m_LangauageChanged(string lang)
    {
      // Empty input or the current language returns early, so no reload happens.
      if (string.IsNullOrEmpty(lang) || lang == CurrentLanguage)
        return;

      try
      {
        await SetLanguageAsync(lang);

        var langLower = lang.ToLower();
        string culture;
        // The comparison is on the lower-cased value. One match leaves the culture null, and any
        // unmatched language falls back to the same culture as the second branch.
        if (langLower == ResourceStrings.GetString(68566))
          culture = null;
        else if (langLower == ResourceStrings.GetString(68411))
          culture = ResourceStrings.GetString(68413);
        else if (langLower == ResourceStrings.GetString(68414))
          culture = ResourceStrings.GetString(68359);
        else
          culture = ResourceStrings.GetString(68413);

        var uri = new Uri(Nav.Uri);
        // The redirect carries the current path and query.
        var redirect = string.Concat(ResourceStrings.GetString(68451), culture, ResourceStrings.GetString(68478), uri.PathAndQuery);
        var url = string.Concat(Nav.BaseUri, ResourceStrings.GetString(68424), redirect);
        // Passing true forces a full page load instead of client-side navigation.
        Nav.NavigateTo(url, true);
      }
      catch (Exception ex)
      {
        LogEvent(ResourceStrings.GetString(68436), 16, QlmPortalApp.EventType.Error, ResourceStrings.GetString(68770), "", ResourceStrings.GetString(68784) + lang + ResourceStrings.GetString(68817) + ex.GetType().Name + ResourceStrings.GetString(68613) + ex.Message);
      }
    }
    private async Task QlmPortal_PersistLayout(GridPersistentLayoutEventArgs e)
    {
      try
      {
        string item;
        // A count of 0 or 1 picks its own grid name, and any higher count picks a name that the
        // check below returns on, so nothing is saved.
        switch (ActivationCount)
        {
          case 0:
            item = ResourceStrings.GetString(69333);
            break;
          case 1:
            item = ResourceStrings.GetString(69154);
            break;
          default:
            item = ResourceStrings.GetString(69160);
            break;
        }
        var gridName = item;
        if (gridName == ResourceStrings.GetString(69160) || e.Layout == null)
          return;

        // Skip if layout hasn't changed
        var newLayoutJson = JsonSerializer.Serialize(e.Layout);
        var currentLayoutJson = GetLayoutPath(gridName);
        // If the serialized layout equals the stored value, nothing is logged or stored.
        if (newLayoutJson == currentLayoutJson)
          return;

        LogEvent(ResourceStrings.GetString(69182), 760, QlmPortalApp.EventType.Debug, ResourceStrings.GetString(69147), "", gridName + ResourceStrings.GetString(65705) + newLayoutJson.Length + ResourceStrings.GetString(65693));
        await StoreLayoutAsync(gridName, newLayoutJson);
      }
      catch (Exception ex)
      {
        LogEvent(ResourceStrings.GetString(69182), 761, QlmPortalApp.EventType.Error, ResourceStrings.GetString(69147), "", ResourceStrings.GetString(65783) + ex.Message);
      }
    }
    private async Task LoadGridLayouts()
    {
      if (grid2 == null)
        return;

      var intCount = grid2.GetGroupCount();
      await Task.CompletedTask;
      // The flag is true when the grid has any groups: 0 groups gives false, 2 gives true.
      IsChartLoading = intCount > 0;
    }
    private async Task ActivateLicense()
    {
      await ActivateOperationAsync(_lastActivatedLicenseKey, ResourceStrings.GetString(68457), 565);
      // This state is cleared only if the activation call returns without throwing.
      SelectedLicenseToActivate = null;
      _lastActivatedLicenseKey = null;
      ShowActivateLicense = false;
    }
    private async Task RefreshData()
    {
      await ProcessQueueAsync();
    }
  }
}
