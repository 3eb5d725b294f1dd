/*
 * Renders the account management tabs and sends the user to the matching account page when a tab
 * is clicked. On initialization it asks the sign-in manager for external authentication schemes,
 * which decides whether the External logins tab exists, then picks the active tab by matching the
 * current URI. Each click handler navigates with the toggledSidebar query value carried along, and
 * DxTabs reports index changes back through OnTabIndexChanged.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Identity;
using QlmPortalNetCore.Components.Account.Shared;
using QlmServerHelper.Data;

namespace QlmPortalNetCore.Components.Account.Shared
{
    [ManageNavMenuRenderMode]
    public class ManageNavMenu : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DxTabs>(0);
            builder.AddComponentParameter(1, "ActiveTabIndex", ActiveTabIndex);
            builder.AddComponentParameter(2, "ActiveTabIndexChanged", EventCallback.Factory.Create<int>(this, OnTabIndexChanged));
            // Tab order here must match the indexes set in OnInitializedAsync; the External logins
            // tab is rendered only when external schemes exist, which moves the two tabs after it
            // down by one.
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(tabs =>
            {
                AddTab(tabs, 4, "tab-icon icon-profile", "Profile", ProfilePortal);
                AddTab(tabs, 9, "tab-icon icon-password", "Password", ChangePasswordPortal);
                AddTab(tabs, 14, "tab-icon icon-email", "Email", ManageInfoPortal);
                if (HasExternalLogins)
                    AddTab(tabs, 18, "tab-icon icon-external", "External logins", ExternalLogins);
                AddTab(tabs, 22, "tab-icon icon-two-factor", "Two-factor authentication", _2FactorAuth);
                AddTab(tabs, 27, "tab-icon icon-personal", "Personal Data", PersonalDataPortal);
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Each tab uses four sequence numbers, from sequence to sequence plus three, so the
        /// starting values passed in are spaced far enough apart not to overlap.
        /// </summary>
        private void AddTab(RenderTreeBuilder builder, int sequence, string iconCssClass, string text, Action click)
        {
            builder.OpenComponent<DxTab>(sequence);
            builder.AddComponentParameter(sequence + 1, "TabIconCssClass", iconCssClass);
            builder.AddComponentParameter(sequence + 2, "Text", text);
            builder.AddComponentParameter(sequence + 3, "Click", EventCallback.Factory.Create<TabClickEventArgs>(this, click));
            builder.CloseComponent();
        }

        [SupplyParameterFromQuery(Name = "toggledSidebar")]
        public bool ToggledSidebar { get; set; }

        private int ActiveTabIndex { get; set; }

        /// <summary>
        /// Because this awaits, the tabs render once before HasExternalLogins is set and again
        /// after the method completes, so the External logins tab can appear only on the second
        /// render.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            var schemes = await SignInManager.GetExternalAuthenticationSchemesAsync();
            HasExternalLogins = schemes.Any();

            // 현재 URI에 따라 ActiveTabIndex 설정
            if (NavigationManager.Uri.Contains("Account/ChangePasswordPortal"))
                ActiveTabIndex = 1;
            // Each check is a substring match on the full URI and none returns early, so when
            // several match the last one sets the index; if none match, the index stays 0, the
            // Profile tab.
            if (NavigationManager.Uri.Contains("Account/ManageInfoPortal"))
                ActiveTabIndex = 2;
            if (NavigationManager.Uri.Contains("Account/ExternalLogins"))
                ActiveTabIndex = 3;
            // With no external schemes the tabs are Profile, Password, Email and Two-factor, so
            // Two-factor sits at index 3 instead of 4.
            if (NavigationManager.Uri.Contains("Account/_TwoFactorAuthPortal"))
                ActiveTabIndex = HasExternalLogins ? 4 : 3;
            if (NavigationManager.Uri.Contains("Account/PersonalDataPortal"))
                ActiveTabIndex = HasExternalLogins ? 5 : 4;
        }
        private bool HasExternalLogins = false;

        /// <summary>
        /// Keeping the index in sync with DxTabs stops a re-render from resetting the selected tab.
        /// </summary>
        private void OnTabIndexChanged(int value) => ActiveTabIndex = value;

        /// <summary>
        /// ToggledSidebar comes from the current page's query string and is handed to UrlGenerator
        /// with each target path.
        /// </summary>
        private void ProfilePortal() => NavigationManager.NavigateTo(UrlGenerator.GetUrl("Account/ProfilePortal", ToggledSidebar));

        private void ChangePasswordPortal() => NavigationManager.NavigateTo(UrlGenerator.GetUrl("Account/ChangePasswordPortal", ToggledSidebar));
     
        private void ManageInfoPortal() => NavigationManager.NavigateTo(UrlGenerator.GetUrl("Account/ManageInfoPortal", ToggledSidebar));

        private void ExternalLogins() => NavigationManager.NavigateTo(UrlGenerator.GetUrl("Account/ExternalLogins", ToggledSidebar));

        private void _2FactorAuth() => NavigationManager.NavigateTo(UrlGenerator.GetUrl("Account/_TwoFactorAuthPortal", ToggledSidebar));
     
        private void PersonalDataPortal() => NavigationManager.NavigateTo(UrlGenerator.GetUrl("Account/PersonalDataPortal", ToggledSidebar));

        [Inject]
        private NavigationManager NavigationManager { get; set; } = null!;

        [Inject]
        private SignInManager<ApplicationUser> SignInManager { get; set; } = null!;

        private sealed class ManageNavMenuRenderMode : RenderModeAttribute
        {
            public override IComponentRenderMode Mode => RenderMode.InteractiveServer;
        }
    }
}
