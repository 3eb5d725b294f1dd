// Written for part 014: the steps of QlmPortal.GetSystemInfoAsync (Home.razor.cs) that no piece holds: the settings check reloads the first
// chart; the record and user steps redraw the page with what was loaded.
namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal
    {
        private Task CheckSettingsAsync() => UpdateChart1DataAsync();
        private Task LoadRecordAsync() => InvokeAsync(StateHasChanged);
        private Task ResolveUserAsync() => InvokeAsync(StateHasChanged);
    }
}
