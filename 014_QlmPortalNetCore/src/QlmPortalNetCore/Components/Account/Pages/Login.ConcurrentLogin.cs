// Written for the build: Login.LoginUser calls CheckConcurrentLoginAsync, which no piece holds. After the grace
// period it tells whether another session of the user still stands (the session token of the user's profile is
// still registered as live); the log-on then keeps its session data and goes on through the portal's start page.
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using QlmServerHelper.Data;

namespace QlmPortalNetCore.Components.Account.Pages
{
    public partial class Login
    {
        private async Task<bool> CheckConcurrentLoginAsync()
        {
            ApplicationUser user = await UserManager.FindByNameAsync(Input.Username) ?? await UserManager.FindByEmailAsync(Input.Username);
            // A locked-out user's log-on goes on to the sign-in, which sends it to the lockout page (held here, its kept session
            // data let the mailed MFA code sign it in).
            if (user == null || await UserManager.IsLockedOutAsync(user))
                return false;
            using var scope = ServiceScopeFactory.CreateScope();
            var dbContext = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
            var profile = await dbContext.QlmProfiles.AsNoTracking().FirstOrDefaultAsync(p => p.UserId == user.Id);
            return ConcurrentSession.HasActiveSession(profile?.SessionToken);
        }
    }
}
