// Written for the build: the timer of SessionKickoutWatcher runs PollOnceAsync, which no piece holds. One pass reads
// the session token that the user's profile now holds; when another log-on has taken it over (the token differs),
// the watcher stops and sends the browser to the log-in page (LoginUrl, else the part's) with the concurrent log-in
// notice that Login.razor shows (its concurrentLogin value); when the user was deleted (no profile), without it.
using System;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using QlmServerHelper.Data;

namespace QlmPortalNetCore.Components.Shared
{
    public partial class SessionKickoutWatcher
    {
        private async Task PollOnceAsync()
        {
            if (kicked)
                return;
            try
            {
                using var scope = ScopeFactory.CreateScope();
                var dbContext = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
                var profile = await dbContext.QlmProfiles.AsNoTracking().FirstOrDefaultAsync(p => p.UserId == UserId);
                // No profile: the user was deleted (the profile goes with it), and the page went on serving the deleted user.
                if (profile != null && string.Equals(profile.SessionToken, SessionToken, StringComparison.Ordinal))
                    return;
                kicked = true;
                timer?.Dispose();
                _logger?.LogInformation("SessionKickoutWatcher: session of {UserId} taken over by another log-on, or its user deleted", UserId);
                await InvokeAsync(() => NavigationManager.NavigateTo((LoginUrl ?? "Account/Login") + (profile == null ? "" : "?concurrentLogin=true"), forceLoad: true));
            }
            catch (Exception ex)
            {
                _logger?.LogWarning("SessionKickoutWatcher: poll failed: {Message}", ex.Message);
            }
        }
    }
}
