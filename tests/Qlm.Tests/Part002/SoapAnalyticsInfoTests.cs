// Written (session 8, issue 3): SOAP GetAnalyticsInfo's reply as the clients read it, behind the server's licence check.
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class SoapAnalyticsInfoTests
    {
        private const string Ns = "http://www.licensing-vendor.example/qlmweb";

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
    }
}
