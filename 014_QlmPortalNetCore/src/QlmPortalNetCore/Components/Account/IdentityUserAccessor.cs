// Written for the build (the part names it and holds no copy): the signed-in portal user of a request, for the
// account management pages; without one it sends the browser to the log-in page.
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using QlmServerHelper.Data;

namespace QlmPortalNetCore.Components.Account
{
    public sealed class IdentityUserAccessor
    {
        private readonly UserManager<ApplicationUser> userManager;
        private readonly IdentityRedirectManager redirectManager;

        public IdentityUserAccessor(UserManager<ApplicationUser> userManager, IdentityRedirectManager redirectManager)
        {
            this.userManager = userManager;
            this.redirectManager = redirectManager;
        }

        public async Task<ApplicationUser> GetRequiredUserAsync(HttpContext context)
        {
            ApplicationUser user = await userManager.GetUserAsync(context.User);
            if (user is null)
                redirectManager.RedirectToWithStatus("Account/Login", $"Error: Unable to load user with ID '{userManager.GetUserId(context.User)}'.", context);
            return user;
        }
    }
}
