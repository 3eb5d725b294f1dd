/*
 * Sends the browser to the login page with a full reload, passing the sidebar state and the
 * current path and query as ReturnUrl.
 */
using Microsoft.AspNetCore.Components;

namespace QlmPortalNetCore.Components.Account.Shared
{
    public class RedirectToLogin : ComponentBase
    {
        [SupplyParameterFromQuery(Name = "toggledSidebar")]
        public bool ToggledSidebar { get; set; }

        protected override void OnInitialized()
        {
            var uri = new Uri(NavigationManager.Uri);
            var relative = uri.PathAndQuery;

            var basePath = new Uri(NavigationManager.BaseUri);
            // Example: for path /app/Account/Manage?x=1 under base path /app/, this ends in
            // /app/Account/Login?toggledSidebar=False&ReturnUrl=%2Fapp%2FAccount%2FManage%3Fx%3D1.
            string loginUrl = new Uri(basePath, $"Account/Login?toggledSidebar={ToggledSidebar}&ReturnUrl={Uri.EscapeDataString(relative)}").ToString();
            
            NavigationManager.NavigateTo(loginUrl, true);
        }

        [Inject]
        private NavigationManager NavigationManager { get; set; } = null!;
    }
}
