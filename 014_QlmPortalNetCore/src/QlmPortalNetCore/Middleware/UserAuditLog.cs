// Written for part 014: the audit line SessionTokenValidationMiddleware writes for a user it sends back to the log-in
// page (user.CreateLog(action, details)): the action and its details (as JSON) go to the portal's event log.
using QlmServerHelper.Data;

namespace QlmPortalNetCore.Middleware
{
    internal static class UserAuditLog
    {
        public static Task CreateLog(this ApplicationUser user, string action, object details)
        {
            QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(nameof(SessionTokenValidationMiddleware), 1104, QlmPortalApp.EventType.Information,
                action, user?.UserName ?? string.Empty, System.Text.Json.JsonSerializer.Serialize(details));
            return Task.CompletedTask;
        }
    }
}
