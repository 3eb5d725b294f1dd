/*
 * Wraps each page body in the page containers and adds a session timeout warning and a session
 * kickout watcher below it. The watcher gets the user id and session token from the injected
 * session object, plus a login URL and poll interval computed from configuration in OnInitialized.
 * The layout subscribes to NavigationManager.LocationChanged so each navigation re-renders it with
 * fresh session values, and it unsubscribes in Dispose.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Configuration;
using QlmPortalNetCore.Services;

namespace QlmPortalNetCore.Components.Layout
{
    public class MainLayout : LayoutComponentBase, IDisposable
    {
        /// <summary>
        /// Backing field for the injected PortalSession property.
        /// </summary>
        private QlmPortalSession portalSession;

        [Inject]
        private IConfiguration Configuration { get; set; }

        [Inject]
        private QlmPortalSession PortalSession
        {
            get
            {
                return this.portalSession;
            }
            set
            {
                this.portalSession = value;
            }
        }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        /// <summary>
        /// Empty until OnInitialized builds it from configuration.
        /// </summary>
        private string loginUrl = string.Empty;

        /// <summary>
        /// Used only before OnInitialized runs; the configured value, also defaulting to 23, then
        /// replaces it.
        /// </summary>
        private int pollIntervalSeconds = 23;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "page");
            __builder.AddAttribute(2, "b-vjuxp6ezc0");
            __builder.OpenElement(3, "div");
            __builder.AddAttribute(4, "class", "main-content-wrapper");
            __builder.AddAttribute(5, "b-vjuxp6ezc0");
            __builder.AddContent(6, this.Body);
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(7, "\n\n\n");
            __builder.OpenComponent<QlmPortalNetCore.Components.Shared.SessionTimeoutWarning>(8);
            __builder.CloseComponent();
            __builder.AddMarkupContent(9, "\n\n\n");
            __builder.OpenComponent<QlmPortalNetCore.Components.Shared.SessionKickoutWatcher>(10);
            // Read from PortalSession on every render, so a re-render triggered by navigation
            // passes the current user id and token to the watcher.
            __builder.AddComponentParameter(11, "UserId", RuntimeHelpers.TypeCheck<string>(this.PortalSession.UserId));
            __builder.AddComponentParameter(12, "SessionToken", RuntimeHelpers.TypeCheck<string>(this.PortalSession.SessionToken));
            __builder.AddComponentParameter(13, "LoginUrl", RuntimeHelpers.TypeCheck<string>(this.loginUrl));
            __builder.AddComponentParameter(14, "PollIntervalSeconds", RuntimeHelpers.TypeCheck<int>(this.pollIntervalSeconds));
            __builder.CloseComponent();
        }

        protected override void OnInitialized()
        {
            this.NavigationManager.LocationChanged += this.OnLocationChanged;

            // A missing "SessionKickout:LoginUrl" becomes an empty string, giving the relative
            // "/Account/Login".
            string cfg = this.Configuration.GetValue<string>("SessionKickout:LoginUrl");
            if (cfg == null)
                cfg = string.Empty;

            // TrimEnd removes all trailing slashes, so "/auth/" or "/auth//" both become
            // "/auth/Account/Login" and never contain a double slash.
            string baseUrl = cfg.TrimEnd('/');
            this.loginUrl = baseUrl + "/Account/Login";
            // Keeps the interval between 5 and 60 seconds: a configured 2 becomes 5, 120 becomes
            // 60, and a missing value gives 23.
            this.pollIntervalSeconds = Math.Clamp(this.Configuration.GetValue<int>("SessionKickout:PollIntervalSeconds", 23), 5, 60);
        }

        /// <summary>
        /// Re-renders on each navigation so the watcher's session parameters are read again.
        /// </summary>
        private void OnLocationChanged(object sender, LocationChangedEventArgs e)
        {
            StateHasChanged();
        }

        /// <summary>
        /// Without this removal, the navigation manager would keep the disposed layout subscribed
        /// and call StateHasChanged on it after later navigations.
        /// </summary>
        public void Dispose()
        {
            this.NavigationManager.LocationChanged -= this.OnLocationChanged;
        }
    }
}
