// Written for part 002: SOAP operations of the licence server as the clients send and read them, behind the
// server's licence check (the test's own call): the server's DbInfo row, GetAnalyticsInfo, AuthenticateUser and
// DeleteActivationAttempts.
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class SoapOperationsTests
    {
        private const string Ns = "http://www.licensing-vendor.example/qlmweb";

        // Job 13 (portal CALs): GetNumberOfPortalCALs counts the portal licence and CALs registered in the server's DbInfo
        // row. The schema made the table but no row, and only the database upgrade (hidden steps) or a product upload
        // inserts it, so on a new database the count threw (NullReferenceException, error 3000). With the row (no keys
        // registered) it answers a count of 0: no portal licence validates here (the maker's licence server refuses).
        [Fact]
        public async Task PortalCalCountReadsTheServersDbInfoRow()
        {
            ServerDb.LoadSchema(odbc: true);
            ServerDb.SetProperty("security", "enableLegacyWebService", "true");
            using var licence = ServerHost.KeepLicence(true);
            using var factory = ServerHost.Create("encryptArgs", "false");
            using var client = factory.CreateClient();
            string reply = System.Net.WebUtility.HtmlDecode(await SoapSelectorTests.Post(client,
                $"<GetNumberOfPortalCALs xmlns=\"{Ns}\"><eRequestor>admin</eRequestor><numberOfPortalCALs>5</numberOfPortalCALs></GetNumberOfPortalCALs>"));
            Assert.DoesNotContain("<error", reply);
            Assert.Contains("<numberOfPortalCALs>0</numberOfPortalCALs>", reply);
        }

        // Job 12 through SOAP: the install recorded for a key and computer comes back in the reply's body member that
        // the clients' GetAnalyticsInfoResponse reads ("ai"). The server wrote it as "AnalyticsInfo", which no client
        // reads, so every client got no analytics info.
        [Fact]
        public async Task InstallComesBackUnderTheClientsElement()
        {
            ServerDb.LoadSchema(odbc: true);
            ServerDb.SetProperty("security", "enableLegacyWebService", "true");
            string id = Guid.NewGuid().ToString("N");
            string key = "AI" + id.Substring(0, 20).ToUpperInvariant();
            ServerDb.Scalar("INSERT INTO AnalyticsInstalls (InstallID, ActivationKey, ComputerID, ComputerName, InstalledDate, LastAccessedDate) " +
                "VALUES (@id, @k, 'PC-AI', 'HOST-AI', '2026-12-01', '2026-12-10')", ("@id", id), ("@k", key));
            using var licence = ServerHost.KeepLicence(true);
            try
            {
                using var factory = ServerHost.Create("encryptArgs", "false");
                using var client = factory.CreateClient();
                string reply = await SoapSelectorTests.Post(client,
                    $"<GetAnalyticsInfo xmlns=\"{Ns}\"><eActivationKey>{key}</eActivationKey><computerID>PC-AI</computerID></GetAnalyticsInfo>");

                XNamespace ns = Ns;
                XElement response = XDocument.Parse(reply).Descendants(ns + "GetAnalyticsInfoResponse").Single();
                XElement ai = response.Element(ns + "ai");
                Assert.NotNull(ai);
                Assert.Equal(key, (string)ai.Element(ns + "ActivationKey"));
                Assert.StartsWith("2026-12-10", (string)ai.Element(ns + "LastAccessedDate"));
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM AnalyticsInstalls WHERE InstallID=@id", ("@id", id));
            }
        }

        // Job 11 through SOAP: an account's name and password, posted as every client copy's AuthenticateUser message
        // names them (username, ePwd), are checked against the server's Identity store. The server's request class read
        // the password under "Password", so every client's password arrived empty and was refused.
        [Fact]
        public async Task ClientsPasswordElementIsChecked()
        {
            ServerDb.LoadSchema(odbc: true);
            ServerDb.SetProperty("security", "enableLegacyWebService", "true");
            string name = "auth" + Guid.NewGuid().ToString("N").Substring(0, 10);
            using var licence = ServerHost.KeepLicence(true);
            using var factory = ServerHost.Create("encryptArgs", "false");
            using var scope = factory.Services.CreateScope();
            var users = scope.ServiceProvider.GetRequiredService<UserManager<QlmServerUtils.QlmIdentityUser>>();
            try
            {
                Assert.True(users.CreateAsync(new QlmServerUtils.QlmIdentityUser { UserName = name, Email = name + "@example.test" }, "Pw-" + name + "!9").Result.Succeeded);
                using var client = factory.CreateClient();
                string Authenticate(string password) =>
                    $"<AuthenticateUser xmlns=\"{Ns}\"><username>{name}</username><ePwd>{password}</ePwd></AuthenticateUser>";

                string accepted = await SoapSelectorTests.Post(client, Authenticate("Pw-" + name + "!9"));
                Assert.Contains("AuthenticationSucceeded", accepted);
                Assert.DoesNotContain("<error", accepted);
                string refused = await SoapSelectorTests.Post(client, Authenticate("wrong-password"));
                Assert.Contains("<errorCode>2103</errorCode>", refused);
            }
            finally
            {
                var user = users.FindByNameAsync(name).Result;
                if (user != null) users.DeleteAsync(user).Wait();
            }
        }

        // Job 9 (admin data): the activation attempts that a filter names are deleted, the others stay. The statement
        // "delete from ActivationAttempts where {0}" went through the written FormatString helper, which appended the
        // filter after the text instead of filling {0} in, so MariaDB got "... where {0}: <filter>" (syntax error).
        [Fact]
        public async Task FilteredAttemptsAreDeleted()
        {
            ServerDb.LoadSchema(odbc: true);
            ServerDb.SetProperty("security", "enableLegacyWebService", "true");
            string tag = Guid.NewGuid().ToString("N").Substring(0, 12);
            string gone = "PC-A-" + tag, kept = "PC-B-" + tag;
            ServerDb.Scalar("INSERT INTO ActivationAttempts (ActivationKey, ComputerName, ComputerID, ActivationDate) VALUES " +
                "('KEY-ATT', 'HOST-ATT', @a, NOW()), ('KEY-ATT', 'HOST-ATT', @b, NOW())", ("@a", gone), ("@b", kept));
            using var licence = ServerHost.KeepLicence(true);
            try
            {
                using var factory = ServerHost.Create("encryptArgs", "false");
                using var client = factory.CreateClient();
                string reply = await SoapSelectorTests.Post(client,
                    $"<DeleteActivationAttempts xmlns=\"{Ns}\"><eFilter>ComputerID = '{gone}'</eFilter></DeleteActivationAttempts>");

                Assert.DoesNotContain("<error", reply);
                Assert.Equal(0L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM ActivationAttempts WHERE ComputerID=@a", ("@a", gone))));
                Assert.Equal(1L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM ActivationAttempts WHERE ComputerID=@b", ("@b", kept))));
                // This delete, its twins and two more admin jobs close the connection they open (left to a collection,
                // 60 side by side on a 30-connection database: half did nothing, answered "Ok: 0", an error, or 403)
                foreach (string op in new[] { "DeleteActivationAttempts", "DeleteEvents", "DeleteAuditTrail", "GetNonInstalledOrdersCountEx" })
                    await OneConnectionStep(client, $"<{op} xmlns=\"{Ns}\"><eFilter>ID = 0</eFilter></{op}>");
                await OneConnectionStep(client, $"<ResolveIllegalComputer xmlns=\"{Ns}\"><activationKey>{tag}</activationKey></ResolveIllegalComputer>");
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM ActivationAttempts WHERE ComputerID IN (@a, @b)", ("@a", gone), ("@b", kept));
            }
        }

        // Sessions: the client address a device session records is the connection's, unless the connection is a proxy on
        // this machine, whose own forwarding header (its name a hidden string: its key here) then names the client in the
        // entry it added last. Before, any client's own header was taken, and its first entry.
        [Fact]
        public void SessionAddressTakesTheForwardingHeaderOnlyFromALocalProxy()
        {
            var http = new Microsoft.AspNetCore.Http.DefaultHttpContext();
            http.Connection.RemoteIpAddress = System.Net.IPAddress.Parse("192.0.2.7");
            http.Request.Headers["84652"] = "192.0.2.99";
            Assert.Equal("192.0.2.7", QlmServerUtils.QlmDeviceSessionMgr.GetClientIPAddress(new QlmServerHelper.QlmContext("", http)));
            http.Connection.RemoteIpAddress = System.Net.IPAddress.Loopback;
            http.Request.Headers["84652"] = "192.0.2.99, 192.0.2.7";
            Assert.Equal("192.0.2.7", QlmServerUtils.QlmDeviceSessionMgr.GetClientIPAddress(new QlmServerHelper.QlmContext("", http)));
        }

        private static Task OneConnectionStep(HttpClient client, string operation) =>
            ServerDb.AssertNoConnectionLeft(async () => Assert.DoesNotContain("<error", await SoapSelectorTests.Post(client, operation)));
    }
}
