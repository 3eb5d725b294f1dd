using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;

namespace QlmPortalNetCore.Components.Pages;

/// <summary>
/// Code-behind for the QlmPortal page.
/// </summary>
public partial class QlmPortal
{
    /// <summary>
    /// Toggles or sets the ShowExtendExpiry property.
    /// Hiding the panel also clears the license selected for extension.
    /// </summary>
    public async Task ToggleExtendExpiry(bool show)
    {
        // Assigns rather than flips, so calling twice with the same value changes nothing.
        ShowExtendExpiry = show;
        if (!show)
            SelectedLicenseToExtend = null;
        // Queues a redraw so the panel shows its new state.
        StateHasChanged();
    }
}
