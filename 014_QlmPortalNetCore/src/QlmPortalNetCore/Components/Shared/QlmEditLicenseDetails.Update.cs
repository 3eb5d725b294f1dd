// Written for part 014: the update that QlmEditLicenseDetails.HandleUpdateLicenseDetails calls and no piece holds:
// the activation's user data is written to the licence server's activation log for the key and computer.
using Microsoft.AspNetCore.Components;

namespace QlmPortalNetCore.Components.Shared;

public partial class QlmEditLicenseDetails : ComponentBase
{
    private async Task<bool> UpdateActivationLogAsync()
    {
        var app = GetPortalApp();
        string error = string.Empty;
        bool ok = await Task.Run(() => app.License.SetUserDataInActivationLog(app.webServiceUrl, ActivationKey, ComputerID, UserData, out error));
        if (!ok)
        {
            // To the page alone, as the caller has update failures (the popup's own alert is its load failures')
            await OnUpdateError.InvokeAsync(error);
        }
        return ok;
    }
}
