// Written for part 014: the portal's organisations (job 4) and options (job 5), each from its component's own
// handler, behind both licence checks as PortalKeyJobsTests has it (its fixture: part 002's server in this process, the
// portal host behind its check; a component attached to a renderer of the test, the signed-in user's session given
// where the layout cascades it). The organisations go to the licence database through QlmOrganizationMgr (ODBC).
extern alias portal;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using Qlm.Tests.Server;
using Xunit;
using ApplicationUser = QlmServerHelper.Data.ApplicationUser;
using OrganizationRecord = portal::QlmPortalNetCore.Services.OrganizationService.OrganizationRecord;
using QlmCreateOrganizationControl = portal::QlmPortalNetCore.Components.Shared.QlmCreateOrganizationControl;
using QlmEditOrganizationControl = portal::QlmPortalNetCore.Components.Shared.QlmEditOrganizationControl;
using QlmOrganizationsControl = portal::QlmPortalNetCore.Components.Shared.QlmOrganizationsControl;
using QlmPortalOptionsControl = portal::QlmPortalNetCore.Components.Shared.QlmPortalOptionsControl;
using QlmPortalSession = portal::QlmPortalNetCore.Services.QlmPortalSession;

namespace Qlm.Tests.Part014
{
    [Collection("ZallaTraEngine")]
    public class PortalOrganizationJobsTests : IClassFixture<PortalWithItsLicenceServer>
    {
        private const BindingFlags Member = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private readonly PortalWithItsLicenceServer env;

        public PortalOrganizationJobsTests(PortalWithItsLicenceServer env) => this.env = env;

        private static void Set(object target, string name, object value) => target.GetType().GetProperty(name, Member).SetValue(target, value);
        private static object Get(object target, string name) => target.GetType().GetProperty(name, Member).GetValue(target);
        private static Task Call(object target, string name) => (Task)target.GetType().GetMethod(name, Member).Invoke(target, null) ?? Task.CompletedTask;

        private static string Organization(string column, string name)
            => Convert.ToString(ServerDb.Scalar("SELECT `" + column + "` FROM CustomerOrganizations WHERE OrganizationName = @n", ("@n", name)));

        private static long NewOrganization(string name)
        {
            long id = 914_000_000 + Random.Shared.Next(1_000_000);
            ServerDb.Scalar("INSERT INTO CustomerOrganizations (OrganizationID, OrganizationName, PrimaryContactID, SecondaryContactID, UserGroupID, Notes, Domains, AllowOrganizationUsersToAcquireLicenses) " +
                "VALUES (@i, @n, 7, -1, '', 'notes', 'example.test', 0)", ("@i", id), ("@n", name));
            return id;
        }

        // The organisations popup (opened by a user group that may see all organisations) lists the organisations of the
        // licence database, each with its primary contact's e-mail address (the view qryOrganizations; the address is also
        // asked of the server with GetDataSetEx, whose select is a hidden string and finds none).
        [Fact]
        public async Task OrganisationsPopupListsTheOrganisationsOfTheDatabase()
        {
            string name = "S9 List " + Guid.NewGuid().ToString("N").Substring(0, 8);
            long id = NewOrganization(name);
            ServerDb.Scalar("INSERT INTO Customers (FullName, Email, CustomerID, CreationDate) VALUES (@n, 'contact@example.test', @i, NOW())", ("@n", name), ("@i", id));
            ServerDb.Scalar("UPDATE CustomerOrganizations SET PrimaryContactID = @i WHERE OrganizationID = @i", ("@i", id));
            try
            {
                using IServiceScope scope = env.Portal.Services.CreateScope();
                var control = env.Attach(new QlmOrganizationsControl(), scope);
                Set(control, "PortalSession", await env.SignedInSession(scope, g => g.CanSeeAllOrganizations = true));
                Set(control, "IsVisible", true);

                await Call(control, "OnParametersSetAsync");

                var listed = ((List<OrganizationRecord>)Get(control, "Organizations")).Single(o => o.OrganizationName == name);
                Assert.Equal((int)id, listed.OrganizationID);
                Assert.Equal("contact@example.test", listed.PrimaryContactEmail);
                Assert.Equal(("notes", "example.test"), (listed.Notes, listed.Domains));

                // A user whose group is gone since the log-on (every right denied) is not shown them all (it was: no group).
                using IServiceScope gone = env.Portal.Services.CreateScope();
                var other = env.Attach(new QlmOrganizationsControl(), gone);
                QlmPortalSession session = await env.SignedInSession(gone);
                ServerDb.Scalar("DELETE FROM Affiliates WHERE AffiliateID = @g", ("@g", session.UserProfile.AffiliateID));
                Set(other, "PortalSession", session);
                Set(other, "IsVisible", true);
                await Call(other, "OnParametersSetAsync");
                Assert.DoesNotContain((List<OrganizationRecord>)Get(other, "Organizations"), o => o.OrganizationName == name);
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM CustomerOrganizations WHERE OrganizationName = @n", ("@n", name));
                ServerDb.Scalar("DELETE FROM Customers WHERE FullName = @n", ("@n", name));
            }
        }

        // Create an organisation (the new-organisation popup's OK): the organisation is added with the user group chosen
        // and its domains and notes where they were entered. Before, the popup handed the domains as the notes and the
        // notes as the domains.
        [Fact]
        public async Task CreateOrganisationStoresItsDomainsAndNotes()
        {
            string name = "S9 New " + Guid.NewGuid().ToString("N").Substring(0, 8);
            try
            {
                using IServiceScope scope = env.Portal.Services.CreateScope();
                var control = env.Attach(new QlmCreateOrganizationControl(), scope);
                QlmPortalSession session = await env.SignedInSession(scope);
                Set(control, "PortalSession", session);
                typeof(QlmCreateOrganizationControl).GetMethod("OnInitialized", Member).Invoke(control, null);
                Set(control, "IsVisible", true);
                await Call(control, "OnParametersSetAsync");
                Set(control, "OrganizationName", name);
                Set(control, "SelectedUserGroup", session.UserProfile.AffiliateID);
                Set(control, "Domains", "example.test");
                Set(control, "Notes", "Reseller");

                await Call(control, "OnOkClickAsync");

                Assert.Equal(session.UserProfile.AffiliateID, Organization("UserGroupID", name));
                Assert.Equal("example.test", Organization("Domains", name));
                Assert.Equal("Reseller", Organization("Notes", name));
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM CustomerOrganizations WHERE OrganizationName = @n", ("@n", name));
            }
        }

        // Edit an organisation (the edit popup's OK, opened on the selected record): the row is updated.
        [Fact]
        public async Task EditOrganisationUpdatesTheOrganisation()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8), name = "S9 Edit " + tag, edited = "S9 Edited " + tag;
            long id = NewOrganization(name);
            try
            {
                using IServiceScope scope = env.Portal.Services.CreateScope();
                var control = env.Attach(new QlmEditOrganizationControl(), scope);
                QlmPortalSession session = await env.SignedInSession(scope);
                Set(control, "PortalSession", session);
                Set(control, "OrganizationToEdit", new OrganizationRecord { OrganizationID = (int)id, OrganizationName = name, Notes = "notes", Domains = "example.test" });
                typeof(QlmEditOrganizationControl).GetMethod("OnInitialized", Member).Invoke(control, null);
                Set(control, "IsVisible", true);
                await Call(control, "OnParametersSetAsync");
                Set(control, "OrganizationName", edited);
                Set(control, "Domains", "example.org");
                Set(control, "SelectedUserGroup", session.UserProfile.AffiliateID);

                await Call(control, "OnOkButtonClickAsync");

                Assert.Equal("example.org", Organization("Domains", edited));
                Assert.Equal("notes", Organization("Notes", edited));
                Assert.Equal(session.UserProfile.AffiliateID, Organization("UserGroupID", edited));
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM CustomerOrganizations WHERE OrganizationID = @i", ("@i", id));
            }
        }

        // Options (the options popup's OK, for a user signed in as Identity signs users in): the theme and font size chosen
        // go to the user's profile. Before, the theme service looked for the user's id in a "UserId" claim, which no
        // sign-in writes: nothing was saved. (The popup then reloads the page, which needs a browser; not asserted.)
        [Fact]
        public async Task OptionsSaveTheThemeAndFontSizeToTheUsersProfile()
        {
            using IServiceScope scope = env.Portal.Services.CreateScope();
            QlmPortalSession session = await env.SignedInSession(scope);
            ApplicationUser user = await scope.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>().FindByNameAsync(session.UserProfile.UserName);
            try
            {
                var control = env.Attach(new QlmPortalOptionsControl(), scope);
                scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext.User =
                    await scope.ServiceProvider.GetRequiredService<SignInManager<ApplicationUser>>().CreateUserPrincipalAsync(user);
                Set(control, "SelectedTheme", "Purple");
                Set(control, "SelectedFontSize", "18");

                await Call(control, "DoOk");

                Assert.Equal("Purple", ServerDb.Scalar("SELECT Theme FROM AspNet_QlmProfile WHERE UserId = @u", ("@u", user.Id)));
                Assert.Equal("18", ServerDb.Scalar("SELECT LayoutSettings FROM AspNet_QlmProfile WHERE UserId = @u", ("@u", user.Id)));
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM AspNet_QlmProfile WHERE UserId = @u", ("@u", user.Id));
            }
        }
    }
}
