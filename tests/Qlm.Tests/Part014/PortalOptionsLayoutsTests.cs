// Written for part 014: job 5, options and layouts, behind both licence checks as PortalKeyJobsTests has them
// (its fixture; a component attached to a renderer of the test, the signed-in user as the scope's HTTP user). The
// options popup's choice is applied by the next page; the licence detail rows' layout saved by the grid's handler is
// restored by the page's own restore on the next visit. Both through the user's profile (AspNet_QlmProfile).
extern alias portal;

using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Security.Claims;
using System.Threading.Tasks;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using Qlm.Tests.Server;
using Xunit;
using ApplicationUser = QlmServerHelper.Data.ApplicationUser;
using QlmPortal = portal::QlmPortalNetCore.Components.Pages.QlmPortal;
using QlmPortalOptionsControl = portal::QlmPortalNetCore.Components.Shared.QlmPortalOptionsControl;

namespace Qlm.Tests.Part014
{
    [Collection("ZallaTraEngine")]
    public class PortalOptionsLayoutsTests : IClassFixture<PortalWithItsLicenceServer>
    {
        private const BindingFlags Member = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private const string Password = "Passw0rd!x";
        private readonly PortalWithItsLicenceServer env;

        public PortalOptionsLayoutsTests(PortalWithItsLicenceServer env) => this.env = env;

        private static Task Call(object target, string name, params object[] args)
            => (Task)target.GetType().GetMethod(name, Member).Invoke(target, args) ?? Task.CompletedTask;

        /// <summary>A component of a new scope of the portal, the user signed in as Identity signs users in (set here, not in
        /// an async method: the HTTP context is an async-local value).</summary>
        private T AsUser<T>(T component, ClaimsPrincipal user, List<IServiceScope> scopes) where T : Microsoft.AspNetCore.Components.IComponent
        {
            IServiceScope scope = env.Portal.Services.CreateScope();
            scopes.Add(scope);
            scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = new DefaultHttpContext { RequestServices = scope.ServiceProvider, User = user };
            return env.Attach(component, scope);
        }

        /// <summary>The browser's localStorage, as the page's script calls reach it.</summary>
        private sealed class LocalStorage : Microsoft.JSInterop.IJSRuntime
        {
            private readonly Dictionary<string, string> kept = new Dictionary<string, string>();
            public bool Refused;
            public ValueTask<T> InvokeAsync<T>(string identifier, object[] args)
            {
                if (Refused) throw new Microsoft.JSInterop.JSException("Access is denied for this document.");
                if (args.Length > 1) kept[(string)args[0]] = (string)args[1];
                return new ValueTask<T>(args.Length == 1 && kept.TryGetValue((string)args[0], out string v) ? (T)(object)v : default);
            }
            public ValueTask<T> InvokeAsync<T>(string identifier, System.Threading.CancellationToken token, object[] args) => InvokeAsync<T>(identifier, args);
        }

        private async Task<ClaimsPrincipal> Principal(ApplicationUser user)
        {
            using IServiceScope scope = env.Portal.Services.CreateScope();
            return await scope.ServiceProvider.GetRequiredService<SignInManager<ApplicationUser>>().CreateUserPrincipalAsync(user);
        }

        private static void Remove(ApplicationUser user)
        {
            ServerDb.Scalar("DELETE FROM AspNet_QlmProfile WHERE UserId = @u", ("@u", user.Id));
            ServerDb.Scalar("DELETE FROM AspNetUsers WHERE Id = @u", ("@u", user.Id));
            ServerDb.Scalar("DELETE FROM Affiliates WHERE AffiliateID = @g", ("@g", user.AffiliateID));
        }

        // Options: the theme and font size chosen in the options popup are applied by the next page the user opens (the
        // document's theme stylesheet and body class). Before, nothing loaded them from the profile (every page had the
        // default theme and font size), and the popup's "Purple" was not the key "purple" that the document's theme
        // switch and class name take.
        [Fact]
        public async Task OptionsChosenAreAppliedByTheNextPage()
        {
            env.Portal.LicenceCheckPassed();
            ApplicationUser user = await env.Portal.UserOfANewGroup(Password);
            var scopes = new List<IServiceScope>();
            try
            {
                using HttpClient browser = env.Portal.Browser();
                Assert.Equal(HttpStatusCode.Redirect, (await env.Portal.LogOn(browser, user.UserName, Password)).StatusCode);
                var options = AsUser(new QlmPortalOptionsControl(), await Principal(user), scopes);
                typeof(QlmPortalOptionsControl).GetProperty("SelectedTheme", Member).SetValue(options, "Purple");
                typeof(QlmPortalOptionsControl).GetProperty("SelectedFontSize", Member).SetValue(options, "18");

                await Call(options, "DoOk");

                string page = await browser.GetStringAsync("/QlmPortal");
                Assert.Contains("<body class=\"font-size-18 theme-purple\"", page);
                Assert.Contains("href=\"css/themes/purple.css\"", page);

                // Opened again (a new circuit), the popup shows the saved choice (it showed the service's defaults: 16).
                var again = AsUser(new QlmPortalOptionsControl(), await Principal(user), scopes);
                await Call(again, "OnInitialized");
                await Call(again, "OnInitializedAsync");
                Assert.Equal("18", typeof(QlmPortalOptionsControl).GetProperty("SelectedFontSize", Member).GetValue(again));
            }
            finally
            {
                scopes.ForEach(s => s.Dispose());
                Remove(user);
            }
        }

        // Layouts: the licence detail rows' grid saves its layout through the page's LayoutAutoSaving handler; on the next
        // visit the page's own restore (LoadUserSettingsAsync, then the grid's LayoutAutoLoading ApplyPersistedLayout)
        // gives the grid that layout. Before, the handler kept it in the browser's localStorage, which the restore never
        // reads (it reads the profile's ClientLayoutLicenseDetails). The active tab too, kept in localStorage as written.
        // The next visit's start reads the layouts (before, its ReloadLayoutsAsync only counted grid2's groups).
        [Fact]
        public async Task DetailRowsLayoutSavedIsRestoredOnTheNextVisit()
        {
            ApplicationUser user = await env.Portal.UserOfANewGroup(Password);
            var scopes = new List<IServiceScope>();
            try
            {
                var saved = new GridPersistentLayout { PageSize = 10000 };
                saved.Columns.Add(new GridPersistentLayoutColumn { FieldName = "ComputerID", VisibleIndex = 2, Width = "123px" });
                ClaimsPrincipal signedIn = await Principal(user);
                var visit = AsUser(new QlmPortal(), signedIn, scopes);
                await Call(visit, "LoadUserSettingsAsync");
                await Call(visit, "ApplyPersistedLayoutAsync", new GridPersistentLayoutEventArgs { Layout = saved }, "AK-S9-LAYOUT");

                env.Portal.LicenceCheckPassed();
                var next = AsUser(new QlmPortal(), signedIn, scopes);
                await Call(next, "OnInitializedAsync");
                // Its licence query holds no user id as a condition (the page keeps the id in LicenseDateFilter).
                Assert.DoesNotContain(user.Id, (string)typeof(QlmPortal).GetField("LicenseEditorState", Member).GetValue(next));
                var loading = new GridPersistentLayoutEventArgs();
                typeof(QlmPortal).GetMethod("ApplyPersistedLayout", Member).Invoke(next, new object[] { loading, "AK-S9-LAYOUT" });

                Assert.NotNull(loading.Layout);
                GridPersistentLayoutColumn column = Assert.Single(loading.Layout.Columns);
                Assert.Equal(("ComputerID", 2, "123px"), (column.FieldName, column.VisibleIndex, column.Width));

                // The tab chosen is the one the next visit's start opens (it was kept as "qlmportal-tab", which nothing reads).
                var storage = new LocalStorage();
                typeof(QlmPortal).GetProperty("JS", Member).SetValue(visit, storage);
                await Call(visit, "SelectTabAsync", 1);
                var third = AsUser(new QlmPortal(), signedIn, scopes);
                typeof(QlmPortal).GetProperty("JS", Member).SetValue(third, storage);
                await Call(third, "OnInitializedAsync");
                Assert.Equal(1, typeof(QlmPortal).GetField("ActivationCount", Member).GetValue(third));

                // The browser refusing its storage: the layout reload of a sidebar query or Clear tells it in the error popup, as
                // the page's ReloadLayout has it (the written load only logged it: no popup).
                storage.Refused = true;
                await Call(third, "ReloadLayout");
                Assert.StartsWith("Failed to reload layout", (string)typeof(QlmPortal).GetProperty("ErrorMessage", Member).GetValue(third));
            }
            finally
            {
                scopes.ForEach(s => s.Dispose());
                Remove(user);
            }
        }
    }
}
