// Written (session 8, issue 3): the server's own DbInfo row on a new database, read through the SOAP endpoint behind
// the server's licence check.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class ServerDbInfoRowTests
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
    }
}
