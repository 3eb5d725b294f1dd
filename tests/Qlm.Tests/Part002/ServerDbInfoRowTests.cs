// Written (session 8, issue 3): the server's own DbInfo row on a new database, read through the SOAP endpoint behind
// the server's licence check.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Hosting;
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
            ServerDb.RunScript("002_QlmWebService/src/QlmWebService/QlmServerSchema.mariadb.sql");
            object legacy = ServerDb.Scalar("SELECT PropertyValue FROM ServerProperties WHERE Category='security' AND PropertyName='enableLegacyWebService'");
            if (legacy == null)
                ServerDb.Scalar("INSERT INTO ServerProperties (Category, PropertyName, PropertyValue, PropertyType) VALUES ('security', 'enableLegacyWebService', 'true', 'bool')");
            else
                ServerDb.Scalar("UPDATE ServerProperties SET PropertyValue='true' WHERE Category='security' AND PropertyName='enableLegacyWebService'");
            bool saved = QlmWebService.Global.licenseValid;
            QlmWebService.Global.licenseValid = true;
            try
            {
                using var factory = new WebApplicationFactory<Program>().WithWebHostBuilder(b => b
                    .UseSetting("ConnectionStrings:DefaultConnection", ServerDb.ConnectionString)
                    .UseSetting("QlmWebServiceSettings:DbEngine", "Odbc")
                    .UseSetting("QlmWebServiceSettings:ConnectionString", ServerDb.OdbcConnectionString)
                    .UseSetting("encryptArgs", "false")
                    .ConfigureTestServices(s => s.RemoveAll<IHostedService>()));
                using var client = factory.CreateClient();
                ZallaTra.ZallaTraFactory.Initialize("odbc");
                string reply = System.Net.WebUtility.HtmlDecode(await SoapSelectorTests.Post(client,
                    $"<GetNumberOfPortalCALs xmlns=\"{Ns}\"><eRequestor>admin</eRequestor><numberOfPortalCALs>5</numberOfPortalCALs></GetNumberOfPortalCALs>"));
                Assert.DoesNotContain("<error", reply);
                Assert.Contains("<numberOfPortalCALs>0</numberOfPortalCALs>", reply);
            }
            finally
            {
                QlmWebService.Global.licenseValid = saved;
                if (legacy == null)
                    ServerDb.Scalar("DELETE FROM ServerProperties WHERE Category='security' AND PropertyName='enableLegacyWebService'");
                else
                    ServerDb.Scalar("UPDATE ServerProperties SET PropertyValue=@v WHERE Category='security' AND PropertyName='enableLegacyWebService'", ("@v", legacy));
            }
        }
    }
}
