// Written for part 014: the portal's licence-key jobs (job 3) against the licence server of part 002,
// both in this process, behind both licence checks (the portal's: LicenceCheckPassed; the server's: Global.licenseValid,
// set by the fixture through ServerHost.KeepLicence). Each job is its component's own handler, called as its circuit
// calls it, on a component attached to a renderer of the test (it renders nothing: the handlers' StateHasChanged calls
// only need a render handle). The arguments go plain on both sides, as in PortalLicenceServerTests.
extern alias portal;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.RenderTree;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using QlmLicenseLib;
using Qlm.Tests.Server;
using Xunit;
using PortalLicenseRecord = portal::QlmPortalNetCore.Services.LicenseInfoService.LicenseRecord;
using QlmDeactivateControl = portal::QlmPortalNetCore.Components.Shared.QlmDeactivateControl;
using QlmPortalApp = portal::QlmPortalNetCore.QlmPortalApp;
using QlmEditLicenseDetails = portal::QlmPortalNetCore.Components.Shared.QlmEditLicenseDetails;
using QlmCreateCustomerControl = portal::QlmPortalNetCore.Components.Shared.QlmCreateCustomerControl;
using CustomerRecord = portal::QlmPortalNetCore.Services.CustomerService.CustomerRecord;
using QlmActivateControl = portal::QlmPortalNetCore.Components.Pages.QlmActivateControl;
using QlmCreateLicenseControl = portal::QlmPortalNetCore.Components.Shared.QlmCreateLicenseControl;
using BlazorWebProfile = portal::QlmPortalNetCore.Services.BlazorWebProfile;
using QlmPortalSession = portal::QlmPortalNetCore.Services.QlmPortalSession;
using ApplicationUser = QlmServerHelper.Data.ApplicationUser;
using Microsoft.AspNetCore.Identity;
using QlmSendMail = portal::QlmPortalNetCore.Components.Shared.QlmSendMail;
using QlmPortalPage = portal::QlmPortalNetCore.Components.Pages.QlmPortal;

namespace Qlm.Tests.Part014
{
    /// <summary>Part 002's server on a port of this machine (its licence check set as passed), a product of its own, and the
    /// portal host behind its licence check pointed at the server.</summary>
    public sealed class PortalWithItsLicenceServer : IDisposable
    {
        public readonly PortalBehindTheCheck Portal = new PortalBehindTheCheck();
        public readonly WebApplicationFactory<Program> Server;
        public readonly int ProductId;
        public readonly QlmPortalApp App;
        private readonly IDisposable licence;
        private readonly List<ApplicationUser> users = new List<ApplicationUser>();

        public PortalWithItsLicenceServer()
        {
            ProductId = SoapSelectorTests.PrepareServer();
            licence = ServerHost.KeepLicence(true);
            Server = ServerHost.Listening(0, "encryptArgs", "false");
            Portal.EachApp = app =>
            {
                app.webServiceUrl = Server.ClientOptions.BaseAddress.ToString().TrimEnd('/');
                app.License.DefaultWebServiceUrl = app.webServiceUrl;
                ((QlmWebServiceUtils)typeof(QlmLicense).GetProperty("WebServiceUtils", BindingFlags.Instance | BindingFlags.NonPublic)
                    .GetValue(app.License)).EncryptArgs = false;
            };
            App = Portal.LicenceCheckPassed();
        }

        /// <summary>A key of the fixture's product, made by the server (SOAP IssueActivationKey).</summary>
        public async Task<string> IssueKey()
        {
            using HttpClient client = Server.CreateClient();
            return SoapSelectorTests.KeyOf(await SoapSelectorTests.Post(client, SoapSelectorTests.IssueKey(ProductId)));
        }

        /// <summary>The key activated on a computer (SOAP ActivateKeyEx).</summary>
        public async Task Activate(string key, string computerId)
        {
            using HttpClient client = Server.CreateClient();
            await SoapSelectorTests.Post(client, SoapSelectorTests.Activate(key, ProductId, computerId));
        }

        /// <summary>A component attached to a renderer (no render runs), its [Inject] properties from a scope of the portal, the
        /// scope's HTTP context standing as the circuit's.</summary>
        public T Attach<T>(T component, IServiceScope scope) where T : IComponent
        {
            foreach (PropertyInfo injected in AllProperties(typeof(T)).Where(p => p.IsDefined(typeof(InjectAttribute))))
                injected.SetValue(component, scope.ServiceProvider.GetService(injected.PropertyType));
            var http = scope.ServiceProvider.GetRequiredService<Microsoft.AspNetCore.Http.IHttpContextAccessor>();
            http.HttpContext ??= new Microsoft.AspNetCore.Http.DefaultHttpContext { RequestServices = scope.ServiceProvider };
            new HandlerRenderer(scope.ServiceProvider).Attach(component);
            typeof(ComponentBase).GetField("_hasPendingQueuedRender", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, true);
            return component;
        }

        /// <summary>The session of a signed-in portal user of a new group of the licence database (the layout cascades it).</summary>
        public async Task<QlmPortalSession> SignedInSession(IServiceScope scope, Action<QlmServerUtils.QlmUserGroup> setGroup = null, Action<ApplicationUser> setUser = null)
        {
            ApplicationUser user = await Portal.UserOfANewGroup("Passw0rd!x", g => { g.Products = "Soap demo " + ProductId + " 1v0"; setGroup?.Invoke(g); }, setUser);
            users.Add(user);
            var session = ActivatorUtilities.CreateInstance<QlmPortalSession>(scope.ServiceProvider);
            session.UserProfile = new BlazorWebProfile(user.Id, scope.ServiceProvider.GetRequiredService<IServiceScopeFactory>(), scope.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>());
            return session;
        }

        private static IEnumerable<PropertyInfo> AllProperties(Type type)
        {
            for (; type != null && type != typeof(ComponentBase); type = type.BaseType)
                foreach (PropertyInfo p in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return p;
        }

        public void Dispose()
        {
            licence.Dispose();
            foreach (ApplicationUser user in users)
            {
                ServerDb.Scalar("DELETE FROM AspNetUsers WHERE Id = @id", ("@id", user.Id));
                ServerDb.Scalar("DELETE FROM Affiliates WHERE AffiliateID = @g", ("@g", user.AffiliateID));
            }
            ServerDb.Scalar("DELETE FROM ActivationLog WHERE ActivationKey IN (SELECT ActivationKey FROM LicenseKeys WHERE ProductID = @p)", ("@p", ProductId));
            ServerDb.Scalar("DELETE FROM LicenseKeys WHERE ProductID = @p", ("@p", ProductId));
            SoapSelectorTests.RemoveProduct(ProductId);
            Server.Dispose();
            Portal.Dispose();
        }

        private sealed class HandlerRenderer : Renderer
        {
            public HandlerRenderer(IServiceProvider services) : base(services, NullLoggerFactory.Instance) { }
            public override Dispatcher Dispatcher { get; } = Dispatcher.CreateDefault();
            public void Attach(IComponent component) => AssignRootComponentId(component);
            protected override void HandleException(Exception exception) => throw exception;
            protected override Task UpdateDisplayAsync(in RenderBatch renderBatch) => Task.CompletedTask;
        }
    }

    [Collection("ZallaTraEngine")]
    public class PortalKeyJobsTests : IClassFixture<PortalWithItsLicenceServer>
    {
        private const BindingFlags Member = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private readonly PortalWithItsLicenceServer env;

        public PortalKeyJobsTests(PortalWithItsLicenceServer env) => this.env = env;

        internal static void Set(object target, string name, object value)
        {
            PropertyInfo p = target.GetType().GetProperty(name, Member);
            if (p != null) p.SetValue(target, value);
            else target.GetType().GetField(name, Member).SetValue(target, value);
        }

        internal static object Get(object target, string name)
            => target.GetType().GetProperty(name, Member)?.GetValue(target) ?? target.GetType().GetField(name, Member)?.GetValue(target);

        private static Task Call(object target, string name, params object[] args)
            => (Task)target.GetType().GetMethod(name, Member).Invoke(target, args) ?? Task.CompletedTask;

        private static object Column(string key, string column)
            => ServerDb.Scalar("SELECT `" + column + "` FROM LicenseKeys WHERE ActivationKey = @k", ("@k", key));

        // Deactivate (the deactivation popup's "release without verification"): the server releases the key from its
        // computer and the popup reports success.
        [Fact]
        public async Task DeactivateReleasesTheKeyFromItsComputer()
        {
            string key = await env.IssueKey();
            await env.Activate(key, "PC-S8A");
            using IServiceScope scope = env.Portal.Services.CreateScope();
            var control = env.Attach(new QlmDeactivateControl(), scope);
            string error = null, done = null;
            Set(control, "SelectedLicense", new PortalLicenseRecord { ActivationKey = key, ComputerId = "PC-S8A", NumLicenses = 1 });
            Set(control, "OnDeactivationError", new EventCallback<string>(null, (Action<string>)(m => error = m)));
            Set(control, "OnDeactivationSuccess", new EventCallback<string>(null, (Action<string>)(m => done = m)));

            await Call(control, "OnReleaseWithoutVerification");

            Assert.Null(error);
            Assert.NotNull(done);
            Assert.Equal(DBNull.Value, Column(key, "ComputerID"));
            Assert.Equal(1, Convert.ToInt32(Column(key, "AvailableLicenses")));
            // "Verify and release" logs the release too (before, it sent its skip flag as logRelease: no history row).
            await env.Activate(key, "PC-S8A");
            Set(control, "DeactivationCode", "S24");
            await Call(control, "OnVerifyAndRelease");
            Assert.Equal(2L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM LicenseKeysHistory WHERE ActivationKey = @k", ("@k", key))));
            // A key of two seats: the seat chosen (its activation row in the detail row) is released, the other stays.
            string seats = await env.IssueKey();
            ServerDb.Scalar("UPDATE LicenseKeys SET NumLicenses = 2, AvailableLicenses = 2 WHERE ActivationKey = @k", ("@k", seats));
            await env.Activate(seats, "PC-S25A");
            await env.Activate(seats, "PC-S25B");
            var opened = ParameterView.FromDictionary(new Dictionary<string, object> { ["SelectedLicense"] = new PortalLicenseRecord { ActivationKey = seats, NumLicenses = 2 } });
            await control.SetParametersAsync(opened);
            // No seat chosen, refused; the page's render for its error popup keeps the code typed (before, emptied).
            Set(control, "DeactivationCode", "CODE-L14");
            await Call(control, "OnVerifyAndRelease");
            await control.SetParametersAsync(opened);
            Assert.Equal("CODE-L14", Get(control, "DeactivationCode"));
            Set(control, "SelectedActivationLog", new portal::QlmLicenseLib.ActivationLog { ComputerID = "PC-S25B", ComputerKey = (string)ServerDb.Scalar("SELECT ComputerKey FROM ActivationLog WHERE ComputerID = 'PC-S25B' AND ActivationKey = @k", ("@k", seats)) });
            await Call(control, "OnReleaseWithoutVerification");
            Assert.Equal("PC-S25A", ServerDb.Scalar("SELECT GROUP_CONCAT(ComputerID) FROM ActivationLog WHERE ActivationKey = @k", ("@k", seats)));
        }

        // Activate (the activation popup's OK, the product chosen in its combo box): the server activates the key for the
        // computer and user group given. (The popup then reads the server's reply, whose element names are hidden
        // strings: it reports a parse error; not asserted.)
        [Fact]
        public async Task ActivateActivatesTheKeyForTheComputer()
        {
            string key = await env.IssueKey();
            using IServiceScope scope = env.Portal.Services.CreateScope();
            var control = env.Attach(new QlmActivateControl(), scope);
            QlmServerUtils.QlmApp.productMgr.Clear();
            QlmPortalSession session = await env.SignedInSession(scope);
            Set(control, "PortalSession", session);
            var opened = ParameterView.FromDictionary(new Dictionary<string, object> { ["IsVisible"] = true, ["SelectedLicense"] = new PortalLicenseRecord { ActivationKey = key, ProductID = env.ProductId, ProductName = "Soap demo " + env.ProductId, MajorVersion = 1 } });
            await control.SetParametersAsync(opened);
            Set(control, "ActivationKey", key = await env.IssueKey()); // the key typed in the popup is the one activated
            Set(control, "Product", ((List<string>)Get(control, "AvailableProducts")).First(p => p == "Soap demo " + env.ProductId + " 1.0"));
            Set(control, "ComputerType", ((List<string>)Get(control, "AvailableMachineTypes")).First());
            Set(control, "Email", "buyer@example.test");
            Set(control, "ComputerId", "PC-S8C");
            Set(control, "ComputerName", "HOST-S8C");

            // On machines of another calendar (ar-SA, Umm al-Qura, 1900-2077): the server's validation wrote the key's unset
            // expiry date into its log line in that calendar, which cannot hold it, and refused the activation.
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = new System.Globalization.CultureInfo("ar-SA");
            try { await Call(control, "OnOkClick"); }
            finally { System.Globalization.CultureInfo.DefaultThreadCurrentCulture = null; }

            Assert.Equal("PC-S8C", Column(key, "ComputerID"));
            Assert.Equal("HOST-S8C", Column(key, "ComputerName"));
            Assert.Equal(session.UserProfile.AffiliateID, Column(key, "AffiliateID"));
            await control.SetParametersAsync(opened); // the page's render for the reply's error popup: what was typed stays
            Assert.Equal("PC-S8C", Get(control, "ComputerId"));

            // With the licence file asked for, over the REST address, the server answering 404: the error popup tells it (before,
            // the library's false return, its error in the reply, skipped the reply's parse and its error: nothing showed).
            string shown = null;
            Set(control, "OnActivationError", new EventCallback<string>(null, (Action<string>)(m => shown = m)));
            Set(control, "DownloadLicenseFile", true);
            Set(control, "ActivationKey", await env.IssueKey());
            scope.ServiceProvider.GetRequiredService<QlmPortalApp>().webServiceUrl = env.Server.ClientOptions.BaseAddress + "api/v1/Missing";
            await Call(control, "OnOkClick");
            Assert.Contains("404", shown);
        }

        // Create keys (the create-licence form, loaded as the popup loads it, the form's product and licence model
        // chosen, then its OK): the server makes a key of the product and model; Cancel then closes the form and makes none.
        // Before, the form's lists were never created (every load threw) and its product list never loaded (no
        // connection string); OK reloaded the form, Cancel made the keys, and the written call dropped the model. A refusal of the server goes to the page's
        // error popup (OnError); before, the form's written ShowMessage took it as a success message and nothing showed.
        // So does an unreachable server; before, the library's SOAP call threw past its catch and the form only logged it.
        // (The keys are then read from the server's reply under element names that are hidden strings: the form finds
        // none and shows that reply as its error too; not asserted.)
        [Fact]
        public async Task CreateKeysMakesAKeyOfTheChosenProduct()
        {
            using IServiceScope scope = env.Portal.Services.CreateScope();
            var control = env.Attach(new QlmCreateLicenseControl(), scope);
            ServerDb.Scalar("UPDATE Products SET ProductProperties = @x, Features = '0:1:Pro;0:2:Cloud' WHERE ID = @p", ("@x", "<ProductProperties><Property ID=\"p24\" name=\"n24\" type=\"string\" defaultValue=\"S24 default\"/><Property ID=\"p25\" name=\"n25\" type=\"string\" value=\"S24 v\" defaultValue=\"S24 d\"/><Property ID=\"p26\" name=\"n26\" type=\"int\"/><Property ID=\"p27\" name=\"n27\" type=\"int\" defaultValue=\"none\" value=\"3\"/></ProductProperties>"), ("@p", env.ProductId));
            int other = SoapSelectorTests.PrepareServer();
            // A product named with a full-width digit beside this one: the list is sorted, this one chosen (before,
            // the sort threw parsing '２': no product chosen).
            int wide = SoapSelectorTests.PrepareServer();
            ServerDb.Scalar("DELETE FROM Products WHERE ProductName = 'Soap demo ２'"); // (one an earlier run that failed left)
            ServerDb.Scalar("UPDATE Products SET ProductName = 'Soap demo ２' WHERE ID = @p", ("@p", wide));
            QlmServerUtils.QlmApp.productMgr.Clear();
            Set(control, "PortalSession", await env.SignedInSession(scope, g => { g.CanCreateKeys = true; g.MaxActivationsInKey = 1; g.MaxTrialDuration = 30; g.Products += ";Soap demo ２ 1v0"; }));
            Set(control, "IsVisible", true);
            await Call(control, "OnInitializedAsync");
            await Call(control, "OnParametersSetAsync");
            await Call(control, "LoadLicenseDataAsync");
            object model = Get(control, "Model");
            Assert.Equal("Soap demo " + env.ProductId + " 1.0", Get(model, "Product"));
            Set(model, "Email", "buyer@example.test");
            Set(model, "NumberOfLicenses", 1);
            Set(model, "NumberOfActivations", 1);
            Set(model, "LicenseModel", "Trial floating");
            // With a maintenance plan: its date is stored as the key's renewal date (before, the plan went as a flag only: none).
            Set(model, "EnableMaintenancePlan", true);
            Set(model, "MaintenancePlanDate", (DateTime?)new DateTime(2031, 5, 6));
            Set(model, "Comments", "S20 comment"); // the Comments tab's memo (before, the key got none)
            Set(model, "OrderId", "S20 order"); // the Order ID box (before, the key got none)
            Set(model, "UserData", "S26 data"); Set(model, "ExpiryDate", (DateTime?)DateTime.Today.AddDays(20)); // the key's user data and expiry date
            bool? visible = null;
            Set(control, "IsVisibleChanged", new EventCallback<bool>(null, (Action<bool>)(v => visible = v)));
            string error = null;
            Set(control, "OnError", new EventCallback<string>(null, (Action<string>)(m => error = m)));
            long before = Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM LicenseKeys WHERE ProductID = @p", ("@p", env.ProductId)));

            using (ServerHost.KeepLicence())
            {
                ServerHost.RefuseLicence();
                await Call(control, "LoadProductsAsync");
            }
            Assert.Contains("The license of the license server is not valid (test).", error);
            // The page renders again for its error popup (the form's parameter pass): the form keeps what was typed.
            await Call(control, "OnParametersSetAsync");
            Assert.Same(model, Get(control, "Model"));
            QlmPortalApp app = scope.ServiceProvider.GetRequiredService<QlmPortalApp>();
            string url = app.webServiceUrl, closed = "http://127.0.0.1:" + OnThisMachine.FreePort();
            app.webServiceUrl = closed;
            try { await Call(control, "LoadProductsAsync"); }
            finally { app.webServiceUrl = url; }
            Assert.Contains("URL: " + closed, error);
            // 2 activations over the group's 1 a key: refused, no key (before, nothing called the form's limit checks).
            Set(model, "NumberOfActivations", 2);
            await Call(control, "LoadProductsAsync");
            Assert.Equal(before, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM LicenseKeys WHERE ProductID = @p", ("@p", env.ProductId))));
            Set(model, "NumberOfActivations", 1);
            // The group's 100 keys (MaxTotalKeys) all issued: refused, no key (before, only trial limits were asked).
            string group = ((QlmPortalSession)Get(control, "PortalSession")).UserProfile.AffiliateID;
            ServerDb.Scalar("UPDATE Affiliates SET NumKeysIssued = 100 WHERE AffiliateID = @g", ("@g", group));
            await Call(control, "LoadProductsAsync");
            Assert.Equal(before, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM LicenseKeys WHERE ProductID = @p", ("@p", env.ProductId))));
            // So for the group read with a blank id (a user of group " " gets one stored as ''): refused (before, a
            // group that IsAffiliateValid refuses passed the group's limits unasked: a key was made).
            var current = scope.ServiceProvider.GetRequiredService<portal::QlmPortalNetCore.Services.AffiliateService>().GetCurrentAffiliate((QlmPortalSession)Get(control, "PortalSession"));
            current.AffiliateID = " ";
            error = null;
            await Call(control, "LoadProductsAsync");
            current.AffiliateID = group;
            Assert.Equal(before, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM LicenseKeys WHERE ProductID = @p", ("@p", env.ProductId))));
            // With the group check's reason in its error popup (before, an empty error was shown).
            Assert.False(string.IsNullOrEmpty(error));
            ServerDb.Scalar("UPDATE Affiliates SET NumKeysIssued = 0 WHERE AffiliateID = @g", ("@g", group));
            // A 60-day trial floating key past the group's 30 days: refused (before, only the model "trial" was held to them).
            Set(model, "ExpiresInDays", 60);
            await Call(control, "LoadProductsAsync");
            Assert.Equal(before, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM LicenseKeys WHERE ProductID = @p", ("@p", env.ProductId))));
            Set(model, "ExpiresInDays", 0);
            // A property typed in the properties grid goes into the key (before, the written OK sent none), with
            // its expiry date (before, dropped); the grid is the chosen product's (before, choosing one kept the last one's).
            await Call(control, "SetProduct", "Soap demo " + other + " 1.0");
            Assert.Empty((System.Collections.IList)Get(control, "ProductPropertiesList"));
            await Call(control, "SetProduct", "Soap demo " + env.ProductId + " 1.0");
            var props = (System.Collections.IList)Get(control, "ProductPropertiesList");
            object item = props[0]; // its definition's default (before, "": the empty value read first), or its value over its default (before, "")
            Assert.Equal(("S24 default", "S24 v"), ((string)Get(item, "Value"), (string)Get(props[1], "Value")));
            Assert.Equal("3", (string)Get(props[3], "Value")); // an int's value beside a default that is no number (before, the bad default skipped it: "")
            Set(item, "Value", "S24 value");
            Set(item, "ExpiryDate", (DateTime?)new DateTime(2030, 1, 2));

            // Another user's page start reloads the shared product list (cleared, then filled under its lock) while the form
            // fills its product list and OK looks the product up: both wait for the whole list (before, they read the
            // half-filled one: no product offered; no key, or "Collection was modified" ended the circuit).
            var products = QlmServerUtils.QlmApp.productMgr;
            var context = new QlmServerHelper.QlmContext(ServerDb.OdbcConnectionString);
            Task offer, ok;
            lock (products.ProductsLock)
            {
                QlmServerUtils.QlmDbUtils.LoadProductsFromDB(context, products, other, out _); // the reload is at another product
                Set(control, "Products", new List<string>()); // the form's list filled afresh, as at its opening
                (offer = Task.Run(() => Call(control, "LoadProducts"))).Wait(1000);
                (ok = Task.Run(() => Call(control, "LoadProductsAsync"))).Wait(1000);
                QlmServerUtils.QlmDbUtils.LoadProductsFromDB(context, products, out _);
            }
            await offer; await ok;
            Assert.Contains("Soap demo " + env.ProductId + " 1.0", (List<string>)Get(control, "Products"));
            Assert.Equal(before + 1, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM LicenseKeys WHERE ProductID = @p", ("@p", env.ProductId))));
            // The group's issued count holds the key (before, nothing raised it, so its limits were never reached).
            Assert.Equal(1L, Convert.ToInt64(ServerDb.Scalar("SELECT NumKeysIssued FROM Affiliates WHERE AffiliateID = @g", ("@g", group))));
            // A trial_floating key (the server's list gave "Trial floating" to trial, 2: captions swapped).
            Assert.Equal((int)QlmAspService.ELicenseModel.trial_floating, Convert.ToInt32(ServerDb.Scalar("SELECT LicenseModel FROM LicenseKeys WHERE ProductID = @p ORDER BY ID DESC LIMIT 1", ("@p", env.ProductId))));
            Assert.Equal(new DateTime(2031, 5, 6), ServerDb.Scalar("SELECT DATE(MaintenanceRenewalDate) FROM LicenseKeys WHERE ProductID = @p ORDER BY ID DESC LIMIT 1", ("@p", env.ProductId)));
            Assert.Equal("S20 comment", ServerDb.Scalar("SELECT Comment FROM LicenseKeys WHERE ProductID = @p ORDER BY ID DESC LIMIT 1", ("@p", env.ProductId)));
            Assert.Equal("S20 order", ServerDb.Scalar("SELECT OrderID FROM LicenseKeys WHERE ProductID = @p ORDER BY ID DESC LIMIT 1", ("@p", env.ProductId)));
            Assert.Matches("\"p24\".*S24 value.*expiryDate=.2030-01-02", (string)ServerDb.Scalar("SELECT Properties FROM LicenseKeys WHERE ProductID = @p ORDER BY ID DESC LIMIT 1", ("@p", env.ProductId)));
            Assert.Equal("S26 data/" + DateTime.Today.AddDays(20).ToString("yyyy-MM-dd"), ServerDb.Scalar("SELECT CONCAT(UserData1, '/', DATE(SubscriptionExpiryDate)) FROM LicenseKeys WHERE ProductID = @p ORDER BY ID DESC LIMIT 1", ("@p", env.ProductId)));
            // An int row left empty (no value, no default) goes as 0 (before, its "" threw: no key, no message).
            Assert.Contains("name=\"n26\" category=\"\" value=\"0\"", (string)ServerDb.Scalar("SELECT Properties FROM LicenseKeys WHERE ProductID = @p ORDER BY ID DESC LIMIT 1", ("@p", env.ProductId)));
            // The key itself is a floating one (before, the OK sent no engine version: a plain activation key).
            var made = new QlmLicense(false, "", "", "", false);
            made.DefineProduct(env.ProductId, "Soap demo " + env.ProductId, 1, 0, (string)ServerDb.Scalar("SELECT `Key` FROM Products WHERE ID=@p", ("@p", env.ProductId)), "");
            made.PublicKey = (string)ServerDb.Scalar("SELECT PuK FROM Products WHERE ID=@p", ("@p", env.ProductId));
            made.ValidateLicenseEx((string)ServerDb.Scalar("SELECT ActivationKey FROM LicenseKeys WHERE ProductID = @p ORDER BY ID DESC LIMIT 1", ("@p", env.ProductId)), "PC1");
            Assert.Contains("Floating", made.LicenseType.ToString());
            Assert.Null(visible);

            await Call(control, "SubmitAsync");
            Assert.Equal(false, visible);
            Assert.Equal(before + 1, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM LicenseKeys WHERE ProductID = @p", ("@p", env.ProductId))));

            // A user of the group "None" is shown the user-group picker: the key is made under the group chosen (before,
            // under "None").
            ServerDb.Scalar("DELETE FROM Affiliates WHERE AffiliateID = 'None'");
            using IServiceScope scope2 = env.Portal.Services.CreateScope();
            var picker = env.Attach(new QlmCreateLicenseControl(), scope2);
            Set(picker, "PortalSession", await env.SignedInSession(scope2, g => { g.AffiliateID = "None"; g.CanCreateKeys = true; }, u => u.AffiliateID = "None"));
            Set(picker, "IsVisible", true);
            await Call(picker, "OnInitializedAsync");
            await Call(picker, "OnParametersSetAsync");
            await Call(picker, "LoadLicenseDataAsync");
            // Engine 6's list as the full one: "Trial hybrid" is trial, 2 (its "Trial floating" was trial).
            await Call(picker, "SetEngineVersion", "6");
            // A feature ticked in another user's open form is not ticked in this one, nor in its keys (before, both forms' rows
            // held the shared product's features: its keys had "Pro" too).
            void tick(object form, string name) => form.GetType().GetMethod("SetFeatureSelected", Member).Invoke(form, new[] { ((System.Collections.IEnumerable)Get(form, "FeaturesList")).Cast<object>().First(f => (string)Get(f, "Name") == name), true });
            await Call(control, "SetProduct", "Soap demo " + env.ProductId + " 1.0");
            tick(control, "Pro");
            await Call(picker, "SetProduct", "Soap demo " + env.ProductId + " 1.0");
            tick(picker, "Cloud");
            foreach (var (name, value) in new (string, object)[] { ("Email", "buyer@example.test"), ("UserGroup", group), ("NumberOfLicenses", 2), ("NumberOfActivations", 3), ("LicenseModel", "Trial hybrid"), ("IsGenericLicense", true), ("EnableMaintenancePlan", false) })
                Set(Get(picker, "Model"), name, value);
            // The int row's editor in the grid is the number box, whose number goes into the key (before, a text
            // box: "12x" typed there made OK make no key and say nothing).
            var columns = new Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder();
            var cell = new Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder();
            picker.GetType().GetMethod("RenderPropertyColumns", Member).Invoke(picker, new object[] { columns });
            ((RenderFragment<DevExpress.Blazor.GridDataColumnCellEditTemplateContext>)columns.GetFrames().Array.First(f => f.AttributeName == "CellEditTemplate").AttributeValue)(
                new() { DataItem = ((System.Collections.IList)Get(picker, "ProductPropertiesList")).Cast<object>().First(r => (string)Get(r, "Name") == "n26") })(cell);
            await ((EventCallback<int>)cell.GetFrames().Array.First(f => f.AttributeName == "ValueChanged").AttributeValue).InvokeAsync(7);
            await Call(picker, "LoadProductsAsync");
            Assert.Contains("name=\"n26\" category=\"\" value=\"7\"", (string)ServerDb.Scalar("SELECT Properties FROM LicenseKeys WHERE ProductID = @p ORDER BY ID DESC LIMIT 1", ("@p", env.ProductId)));
            Assert.Equal("0:2;", ServerDb.Scalar("SELECT Features FROM LicenseKeys WHERE ProductID = @p ORDER BY ID DESC LIMIT 1", ("@p", env.ProductId)));
            // Two keys of three activations each.
            Assert.Equal(3, Convert.ToInt32(ServerDb.Scalar("SELECT NumLicenses FROM LicenseKeys WHERE ProductID = @p ORDER BY ID DESC LIMIT 1", ("@p", env.ProductId))));
            Assert.Equal(before + 3, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM LicenseKeys WHERE ProductID = @p", ("@p", env.ProductId))));
            Assert.Equal(group, ServerDb.Scalar("SELECT AffiliateID FROM LicenseKeys WHERE ProductID = @p ORDER BY ID DESC LIMIT 1", ("@p", env.ProductId)));
            Assert.Equal(2, Convert.ToInt32(ServerDb.Scalar("SELECT LicenseModel FROM LicenseKeys WHERE ProductID = @p ORDER BY ID DESC LIMIT 1", ("@p", env.ProductId))));
            // A generic key, without a maintenance plan: no plan date (not the form's own, a year out).
            Assert.Equal("1/", ServerDb.Scalar("SELECT CONCAT(GenericLicense, '/', IFNULL(MaintenanceRenewalDate, '')) FROM LicenseKeys WHERE ProductID = @p ORDER BY ID DESC LIMIT 1", ("@p", env.ProductId)));
            // Two ticks, another product chosen and this one again: both boxes show ticked (before, with the form's own copy
            // of the product: none, the kept "0:1:Pro;0:2:Cloud;" split on '/' and 'W' matched no box, and a next tick dropped both).
            tick(control, "Cloud");
            await Call(control, "SetProduct", "Soap demo " + other + " 1.0");
            await Call(control, "SetProduct", "Soap demo " + env.ProductId + " 1.0");
            Assert.Equal(new[] { "Pro", "Cloud" }, ((System.Collections.IEnumerable)Get(control, "FeaturesList")).Cast<object>().Where(f => (bool)Get(f, "IsSelected")).Select(f => (string)Get(f, "Name")));
            // The group's other product chosen then, OK: its key holds none of those ticks (before, "0:3;").
            ServerDb.Scalar("DELETE FROM LicenseKeys WHERE ProductID = @p", ("@p", wide)); // (keys an earlier test left under its id)
            await Call(control, "SetProduct", "Soap demo ２ 1.0");
            await Call(control, "LoadProductsAsync");
            Assert.Equal("1/", ServerDb.Scalar("SELECT CONCAT(COUNT(*), '/', IFNULL(MAX(Features), '')) FROM LicenseKeys WHERE ProductID = @p", ("@p", wide)));
            ServerDb.Scalar("DELETE FROM LicenseKeys WHERE ProductID = @p", ("@p", wide));
            SoapSelectorTests.RemoveProduct(other);
            SoapSelectorTests.RemoveProduct(wide);
        }

        // The create-licence popup renders as the page opens it, with its new-customer popup; OK with a bare model
        // (no product, licence model, licences or activations) is refused and marks those four. Before, nothing registered the
        // HttpClient that the new-customer popup injects: opening either popup failed; and nothing called SetFieldFlag, the
        // marks' setter, so a refusal showed nothing.
        [Fact]
        public async Task CreateLicencePopupRendersWithItsNewCustomerPopup()
        {
            using IServiceScope scope = env.Portal.Services.CreateScope();
            var http = scope.ServiceProvider.GetRequiredService<Microsoft.AspNetCore.Http.IHttpContextAccessor>();
            http.HttpContext = new Microsoft.AspNetCore.Http.DefaultHttpContext { RequestServices = scope.ServiceProvider };
            await using var renderer = new Microsoft.AspNetCore.Components.Web.HtmlRenderer(scope.ServiceProvider, NullLoggerFactory.Instance);
            QlmCreateLicenseControl form = null;
            string error = null;
            RenderFragment opened = b => { b.OpenComponent<QlmCreateLicenseControl>(0); b.AddComponentParameter(1, "IsVisible", true); b.AddComponentParameter(2, "OnError", new EventCallback<string>(null, (Action<string>)(m => error = m))); b.AddComponentReferenceCapture(3, c => form = (QlmCreateLicenseControl)c); b.CloseComponent(); };
            var session = await env.SignedInSession(scope, g => g.CanCreateKeys = true);
            ServerDb.Scalar("UPDATE Products SET ProductProperties = @x WHERE ID = @p", ("@x", "<ProductProperties><Property ID=\"q30\" name=\"n30\" type=\"string\"/></ProductProperties>"), ("@p", env.ProductId));
            QlmServerUtils.QlmApp.productMgr.Clear();

            var page = await renderer.Dispatcher.InvokeAsync(() => renderer.RenderComponentAsync<CascadingValue<QlmPortalSession>>(
                ParameterView.FromDictionary(new Dictionary<string, object> { ["Name"] = "PortalSession", ["Value"] = session, ["ChildContent"] = opened })));
            Assert.Contains("pcCreateLicenseResource1.HeaderText", await renderer.Dispatcher.InvokeAsync(page.ToHtmlString));
            // It opens with OnInitialized's model (the first product, 1 licence; before, OnInitializedAsync
            // replaced it with a bare one: no product, 0 licences). A bare model then for the marks.
            object model = Get(form, "Model");
            Assert.True(((string)Get(model, "Product")).Length > 0 && (int)Get(model, "NumberOfLicenses") == 1);
            Set(form, "Model", Activator.CreateInstance(model.GetType()));

            await renderer.Dispatcher.InvokeAsync(() => Call(form, "CreateLicenseKeysAsync"));
            Assert.Equal(4, System.Text.RegularExpressions.Regex.Matches(await renderer.Dispatcher.InvokeAsync(page.ToHtmlString), "is-invalid").Count);

            // Its new-customer popup refused (the e-mail is a customer's already): the form reports it to the page (before,
            // the popup closed and nothing told).
            string email = "s21" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.test";
            env.App.License.AddUserEx2(env.App.webServiceUrl, new QlmCustomerInfo("S21", email, "", "", "", "", "", "", "", "", "", "", "", "", "", "", false, true, -2, "", "", "", ""), false, out _);
            try
            {
                object html = typeof(Microsoft.AspNetCore.Components.Web.HtmlRenderer).GetField("_passiveHtmlRenderer", Member).GetValue(renderer);
                var states = (System.Collections.IDictionary)typeof(Renderer).GetField("_componentStateById", Member).GetValue(html);
                var customer = states.Values.Cast<object>().Select(s => Get(s, "Component")).OfType<QlmCreateCustomerControl>().Single();
                Set(customer, "Email", email);
                await renderer.Dispatcher.InvokeAsync(() => Call(customer, "OnOk"));
                Assert.Contains("AlreadyExists", error);
            }
            finally { ServerDb.Scalar("DELETE FROM Customers WHERE Email = @e", ("@e", email)); }

            // A row of the properties tab chosen, another product and this one again (the form makes its rows
            // anew): the row shows chosen still, and a click unchooses it (before, the grid matched rows by object, not by
            // the form's KeyFieldName: none showed chosen, and the click chose the row twice).
            string product = "Soap demo " + env.ProductId + " 1.0";
            await renderer.Dispatcher.InvokeAsync(() => { Set(form, "ActiveTab", 5); return Call(form, "SetProduct", product); });
            object passive = typeof(Microsoft.AspNetCore.Components.Web.HtmlRenderer).GetField("_passiveHtmlRenderer", Member).GetValue(renderer);
            DevExpress.Blazor.DxGrid grid() => ((System.Collections.IDictionary)typeof(Renderer).GetField("_componentStateById", Member).GetValue(passive)).Values.Cast<object>().Select(s => Get(s, "Component")).OfType<DevExpress.Blazor.DxGrid>().Single(g => g.KeyFieldName == "PropertyId");
            Task click() => (Task)typeof(DevExpress.Blazor.DxGrid).GetMethod("ToggleRow", Member).Invoke(grid(), new[] { ((System.Collections.IList)Get(form, "ProductPropertiesList"))[0] });
            await renderer.Dispatcher.InvokeAsync(click);
            await renderer.Dispatcher.InvokeAsync(() => Call(form, "SetProduct", ""));
            await renderer.Dispatcher.InvokeAsync(() => Call(form, "SetProduct", product));
            Assert.Contains("dxbl-grid-selected-row", await renderer.Dispatcher.InvokeAsync(page.ToHtmlString));
            await renderer.Dispatcher.InvokeAsync(click);
            Assert.Empty((IReadOnlyList<object>)Get(form, "SelectedProductProperties"));
        }

        // Edit the details of an activation (the workstation popup's update): the user data goes to the server's
        // activation log row of the key and computer.
        [Fact]
        public async Task EditLicenseDetailsWritesTheUserDataToTheActivationLog()
        {
            string key = await env.IssueKey();
            ServerDb.Scalar("INSERT INTO ActivationLog (ActivationKey, ComputerKey, ComputerID, ActivationDate) VALUES (@k, 'CK-S8B', 'PC-S8B', NOW())", ("@k", key));
            try
            {
                using IServiceScope scope = env.Portal.Services.CreateScope();
                var control = env.Attach(new QlmEditLicenseDetails(), scope);
                string error = null;
                Set(control, "ActivationKey", key); Set(control, "ComputerKey", "CK-S8B"); Set(control, "ComputerID", "PC-S8B"); Set(control, "UserData", "<data>s8</data>");
                Set(control, "OnUpdateError", new EventCallback<string>(null, (Action<string>)(m => error = m)));

                await Call(control, "HandleUpdateLicenseDetails");

                Assert.Null(error);
                Assert.Equal("<data>s8</data>", ServerDb.Scalar("SELECT UserData1 FROM ActivationLog WHERE ActivationKey = @k", ("@k", key)));

                // Refused (no such computer): what was typed stays through the page's render for its error popup. The
                // refusal goes to the page alone (the popup showed it again as its own alert, which it keeps for load failures).
                var refused = env.Attach(new QlmEditLicenseDetails(), scope);
                var opened = ParameterView.FromDictionary(new Dictionary<string, object> { ["IsVisible"] = true, ["ActivationLogToEdit"] = new portal::QlmLicenseLib.ActivationLog { ActivationKey = key, ComputerKey = "CK-S21", ComputerID = "PC-S21", UserData1 = "old" } });
                await refused.SetParametersAsync(opened);
                Set(refused, "UserData", "typed");
                Set(refused, "OnUpdateError", new EventCallback<string>(null, (Action<string>)(m => error = m)));
                await Call(refused, "HandleUpdateLicenseDetails");
                await refused.SetParametersAsync(opened);
                Assert.Equal("typed", Get(refused, "UserData"));
                Assert.Equal((false, true), ((bool)Get(refused, "hasValidationError"), error != null));
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM ActivationLog WHERE ActivationKey = @k", ("@k", key));
            }
        }

        // Create a customer (the new-customer popup's OK): the server adds the customer, and the popup reads its id from
        // the reply and reports it created. Before, it read the id as qlmlicense/custid, where the server answers
        // ZenvoTor/userID: every customer added was reported as not created. The organisation chosen is the one of that
        // name (before, "Old Northwind" where "Northwind" was chosen: the manager's search takes the first name holding it).
        [Fact]
        public async Task CreateCustomerAddsTheCustomerAndReportsItCreated()
        {
            string email = "s8c" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.test", org = "S18 Northwind " + email;
            long orgId = 918_000_000 + Random.Shared.Next(1_000_000);
            foreach (var (id, name) in new[] { (orgId, "Old " + org), (orgId + 1, org) })
                ServerDb.Scalar("INSERT INTO CustomerOrganizations VALUES (@i, @n, -1, -1, '', '', '', 0)", ("@i", id), ("@n", name));
            try
            {
                using IServiceScope scope = env.Portal.Services.CreateScope();
                var control = env.Attach(new QlmCreateCustomerControl(), scope);
                string created = null, error = null;
                Set(control, "Email", email);
                Set(control, "FullName", "S8 Customer");
                Set(control, "SelectedOrganization", org);
                Set(control, "OnCreateError", new EventCallback<string>(null, (Action<string>)(m => error = m)));
                Set(control, "OnCustomerCreated", new EventCallback<string>(null, (Action<string>)(m => created = m)));

                await Call(control, "OnOk");

                Assert.Null(error);
                Assert.Equal(email, created);
                Assert.Equal("S8 Customer", ServerDb.Scalar("SELECT FullName FROM Customers WHERE Email = @e", ("@e", email)));
                Assert.Equal(orgId + 1, Convert.ToInt64(ServerDb.Scalar("SELECT OrganizationID FROM Customers WHERE Email = @e", ("@e", email))));
                // The name typed in another case, with spaces (the box takes typed text; the manager trims and ignores case): that one too.
                control = env.Attach(new QlmCreateCustomerControl(), scope);
                Set(control, "Email", "s20" + email); Set(control, "SelectedOrganization", " " + org.ToUpperInvariant() + " ");
                await Call(control, "OnOk");
                Assert.Equal(orgId + 1, Convert.ToInt64(ServerDb.Scalar("SELECT OrganizationID FROM Customers WHERE Email = @e", ("@e", "s20" + email))));

                // No organisation chosen, the admin's DraretorHosted false: the server makes none for the company (before, the
                // switch was read as a property "0" of a category DraretorHosted: never set, so one was made).
                env.App.License.SetServerProperties(env.App.webServiceUrl, "<QlmLicense><Public><ServerProp Cat='' Name='DraretorHosted' Val='false'/></Public></QlmLicense>", out _);
                control = env.Attach(new QlmCreateCustomerControl(), scope);
                Set(control, "Email", "s19" + email); Set(control, "Company", org + " Inc"); Set(control, "Phone", "555 0119");
                // Each other field of the form goes to its own column.
                foreach (string field in new[] { "Fax", "Mobile", "Address1", "Address2", "SelectedCountry", "SelectedState", "City", "Zip", "Notes", "UserData", "ExternalID" }) Set(control, field, field + "19");
                await Call(control, "OnOk");
                Assert.Equal(DBNull.Value, ServerDb.Scalar("SELECT OrganizationID FROM Customers WHERE Email = @e", ("@e", "s19" + email)));
                Assert.Equal(org + " Inc/555 0119/Fax19/Mobile19/Address119/Address219/SelectedCountry19/SelectedState19/City19/Zip19/Notes19/UserData19/ExternalID19",
                    ServerDb.Scalar("SELECT CONCAT_WS('/', Company, Phone, Fax, Mobile, Address1, Address2, Country, State, City, Zip, Notes, UserData1, ExternalID) FROM Customers WHERE Email = @e", ("@e", "s19" + email)));
                // Opened after another tab deleted an organisation, the form no longer offers it, and a customer is not
                // linked to it (before, its organisations were the page's first load: the customer got the deleted organisation's id).
                ServerDb.Scalar("DELETE FROM CustomerOrganizations WHERE OrganizationID = @i", ("@i", orgId));
                control = env.Attach(new QlmCreateCustomerControl(), scope);
                Set(control, "IsVisible", true); Set(control, "Email", "s27" + email); Set(control, "SelectedOrganization", "Old " + org);
                await Call(control, "OnParametersSetAsync");
                await Call(control, "OnOk");
                Assert.Equal(DBNull.Value, ServerDb.Scalar("SELECT OrganizationID FROM Customers WHERE Email = @e", ("@e", "s27" + email)));
                // The portal's folder named with "%41": the form lists the countries and states of its settings files
                // (before, each file found was read as a URL, "...A/appsettings/...": not found, the built-in lists shown).
                string baseDir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "S35" + Guid.NewGuid().ToString("N") + "%41") + "/";
                System.IO.Directory.CreateDirectory(baseDir + "appsettings");
                System.IO.File.WriteAllText(baseDir + "appsettings/appsettings.Countries.xml", "<countries><country name='S35 Land'/></countries>");
                System.IO.File.WriteAllText(baseDir + "appsettings/appsettings.AccessGroups.xml", "<oags><oag name='S35 State'/></oags>");
                object oldBase = AppContext.GetData("APP_CONTEXT_BASE_DIRECTORY");
                AppContext.SetData("APP_CONTEXT_BASE_DIRECTORY", baseDir);
                try
                {
                    control = env.Attach(new QlmCreateCustomerControl(), scope);
                    Set(control, "IsVisible", true); Set(control, "SelectedCountry", "United States");
                    await Call(control, "OnParametersSetAsync");
                    Assert.Equal(new[] { "S35 Land" }, (List<string>)Get(control, "Countries"));
                    Assert.Equal(new[] { "S35 State" }, (List<string>)Get(control, "States"));
                }
                finally { AppContext.SetData("APP_CONTEXT_BASE_DIRECTORY", oldBase); System.IO.Directory.Delete(baseDir, true); }
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM ServerProperties WHERE PropertyName = 'DraretorHosted'");
                ServerDb.Scalar("DELETE FROM CustomerOrganizations WHERE OrganizationName = @n", ("@n", org + " Inc"));
                ServerDb.Scalar("DELETE FROM Customers WHERE Email IN (@e, CONCAT('s19', @e), CONCAT('s20', @e), CONCAT('s27', @e))", ("@e", email));
                ServerDb.Scalar("DELETE FROM CustomerOrganizations WHERE OrganizationID IN (@i, @i + 1)", ("@i", orgId));
            }
        }

        // Delete a customer (the OK of the customers grid's confirmation) that the server added, as the new-customer
        // popup has it: the server removes the customer and the confirmation closes. Before, OK only reloaded the
        // customers (nothing called the page's ConfirmDeleteCustomer). The grid then kept the deleted customer, selected.
        [Fact]
        public async Task DeleteCustomerRemovesTheCustomer()
        {
            string email = "s8d" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.test";
            env.App.License.AddUserEx2(env.App.webServiceUrl, new QlmCustomerInfo("S8 Delete", email, "", "", "", "", "", "", "", "", "", "", "", "", "", "",
                false, true, -2, "", "", "", ""), false, out string added);
            Assert.Equal(1L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM Customers WHERE Email = @e", ("@e", email))));
            try
            {
                using IServiceScope scope = env.Portal.Services.CreateScope();
                var page = env.Attach(new QlmPortalPage(), scope);
                var deleted = new CustomerRecord { Email = email };
                var other = new CustomerRecord { Email = "other-" + email };
                Set(page, "customerRecords", new List<CustomerRecord> { deleted, other });
                Set(page, "SelectedCustomerItems", new object[] { deleted });
                Set(page, "SelectedCustomerToDelete", deleted);
                Set(page, "ShowDeleteCustomer", true);

                await Call(page, "LoadCustomersAsync2");

                // The customers grid drops the deleted customer (the other stays) and its selection.
                Assert.Equal(new[] { other }, (List<CustomerRecord>)Get(page, "customerRecords"));
                Assert.Empty((IReadOnlyList<object>)Get(page, "SelectedCustomerItems"));

                Assert.True(string.IsNullOrEmpty((string)Get(page, "ErrorMessage")), (string)Get(page, "ErrorMessage"));
                Assert.Equal(false, Get(page, "ShowDeleteCustomer"));
                Assert.Equal(0L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM Customers WHERE Email = @e", ("@e", email))));
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM Customers WHERE Email = @e", ("@e", email));
            }
        }

        // Send mail (the mail popup's send, the HTML tab): the message goes to the recipient through the SMTP server
        // that the server's properties name (one on this machine), also with the page's selection empty (the grid's
        // cleared selection reaches the popup as an empty list). Before, an empty selection threw (its first licence
        // read by index) and no mail went out. A recipient's display name holding "<...>" went out as the address
        // (RCPT TO:<Sales>), and every display name kept its quotes. One holding braces ({EU}) was read as a
        // composite format by the mailer's log line: it threw, and no mail went out.
        [Fact]
        public async Task SendMailSendsTheMessageThroughTheServersSmtpSettings()
        {
            var smtp = new Qlm.Tests.Part011.SmtpOnThisMachine();
            var properties = new[] { ("smtp", "smtpServer", "127.0.0.1"), ("smtp", "smtpPort", smtp.Port.ToString()), ("smtp", "smtpFrom", "portal@localhost") };
            foreach (var (category, name, value) in properties)
            {
                ServerDb.Scalar("DELETE FROM ServerProperties WHERE Category=@c AND PropertyName=@n", ("@c", category), ("@n", name));
                ServerDb.Scalar("INSERT INTO ServerProperties (Category, PropertyName, PropertyValue, PropertyType) VALUES (@c, @n, @v, 'string')", ("@c", category), ("@n", name), ("@v", value));
            }
            try
            {
                using IServiceScope scope = env.Portal.Services.CreateScope();
                var control = env.Attach(new QlmSendMail(), scope);
                Set(control, "PortalSession", await env.SignedInSession(scope));
                Set(control, "SelectedLicenses", new List<PortalLicenseRecord>());
                Set(control, "ToAddresses", "\"Tom & Jerry <Sales> {EU}\" <buyer@example.test>");
                Set(control, "Subject", "Your licence");
                Set(control, "CCAddresses", "copy@example.test");
                Set(control, "HtmlContent", "<p>Thank you</p>");

                await Call(control, "SendMailAsync");

                Assert.True(smtp.Mail == await Task.WhenAny(smtp.Mail, Task.Delay(10000)), (string)Get(control, "_message"));
                Assert.Contains("RCPT TO:<buyer@example.test>", smtp.Mail.Result);
                Assert.Contains("To: \"Tom & Jerry <Sales> {EU}\" <buyer@example.test>", smtp.Mail.Result);
                Assert.Contains("Subject: Your licence", smtp.Mail.Result);
                Assert.Contains("Cc: copy@example.test", smtp.Mail.Result);
                Assert.Contains("<p>Thank you</p>", smtp.Mail.Result);

                // A mail the SMTP server refuses: the mailer's own events go to the licence database's EventLog.
                ServerDb.Scalar("DELETE FROM EventLog WHERE Source='QlmSendMailUtils'");
                ServerDb.Scalar("UPDATE ServerProperties SET PropertyValue='9' WHERE Category='smtp' AND PropertyName='smtpPort'");
                await Call(control, "SendMailAsync");
                Assert.NotEqual(0L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM EventLog WHERE Source='QlmSendMailUtils' AND EventID=20")));
            }
            finally
            {
                foreach (var (category, name, _) in properties)
                    ServerDb.Scalar("DELETE FROM ServerProperties WHERE Category=@c AND PropertyName=@n", ("@c", category), ("@n", name));
            }
        }
    }
}
