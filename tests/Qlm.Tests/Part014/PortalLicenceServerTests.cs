// Written for part 014: job 3 of the portal (renew a subscription) against the licence server of part 002,
// both in this process, behind both licence checks (the portal's: LicenceCheckPassed; the server's: Global.licenseValid,
// set by the test as the portal API's tests do). The arguments go plain on both sides (the server's encryptArgs, the
// portal's licence object): their encryption rests on a protected value of the library that does not decrypt here.
extern alias portal;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Reflection;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using QlmLicenseLib;
using Qlm.Tests.Server;
using Xunit;
using QlmPortalApp = portal::QlmPortalNetCore.QlmPortalApp;
using QlmRenewSubscription = portal::QlmPortalNetCore.Components.Shared.QlmRenewSubscription;

namespace Qlm.Tests.Part014
{
    [Collection("ZallaTraEngine")]
    public class PortalLicenceServerTests : IClassFixture<PortalBehindTheCheck>
    {
        private readonly PortalBehindTheCheck portal;
        public PortalLicenceServerTests(PortalBehindTheCheck portal) => this.portal = portal;

        // The renew popup's call (QlmRenewSubscription.RenewSubscription, as its button calls it) for a key the server made
        // for a product: the server stores the last second of the chosen day as the key's subscription expiry.
        // (The server's revocation check reads the key by "@ActivationKey" through ZallaTraFactory.ExecuteReader, which
        // bound no named parameters on ODBC: every key read as revoked and nothing was renewed.)
        [Fact]
        public async Task RenewSubscriptionSetsTheLicencesNewExpiryOnTheServer()
        {
            int productId = SoapSelectorTests.PrepareServer();
            using var licence = ServerHost.KeepLicence(true);
            string key = null;
            using IServiceScope scope = portal.Services.CreateScope();
            QlmPortalApp app = portal.LicenceCheckPassed(scope.ServiceProvider);
            string savedUrl = app.webServiceUrl;
            try
            {
                using var server = ServerHost.Listening(0, "encryptArgs", "false");
                using (HttpClient client = server.CreateClient())
                    key = SoapSelectorTests.KeyOf(await SoapSelectorTests.Post(client, SoapSelectorTests.IssueKey(productId)));
                app.webServiceUrl = server.ClientOptions.BaseAddress.ToString().TrimEnd('/');
                ((QlmWebServiceUtils)typeof(QlmLicense).GetProperty("WebServiceUtils", BindingFlags.Instance | BindingFlags.NonPublic)
                    .GetValue(app.License)).EncryptArgs = false;

                var control = new QlmRenewSubscription();
                foreach (PropertyInfo injected in typeof(QlmRenewSubscription).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(p => p.IsDefined(typeof(InjectAttribute))))
                    injected.SetValue(control, scope.ServiceProvider.GetService(injected.PropertyType));
                object[] args = { key, new DateTime(2027, 3, 15), null };
                Assert.True((bool)typeof(QlmRenewSubscription).GetMethod("RenewSubscription", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, args), (string)args[2]);

                Assert.Equal(new DateTime(2027, 3, 15, 23, 59, 59), Convert.ToDateTime(ServerDb.Scalar("SELECT SubscriptionExpiryDate FROM LicenseKeys WHERE ActivationKey = @k", ("@k", key))));
            }
            finally
            {
                app.webServiceUrl = savedUrl;
                ServerDb.Scalar("DELETE FROM LicenseKeys WHERE ProductID = @p", ("@p", productId));
                SoapSelectorTests.RemoveProduct(productId);
            }
        }
    }
}
