// Written (session 7, issue 3): REST SubscribeToMailList through the host, behind the server's licence check.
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
    public class SubscribeToMailListTests
    {
        // Job: a customer found by the address leaves the mail list (Registration 1, NoSendRegistration 0). The UPDATE
        // names its parameter "@QlmUsers": on the ODBC engine it was sent unbound and updated no row, while the reply
        // said "unsubscribed".
        [Fact]
        public async Task UnsubscribeMarksTheCustomersRow()
        {
            ServerDb.RunScript("002_QlmWebService/src/QlmWebService/QlmServerSchema.mariadb.sql");
            string email = "mail" + Guid.NewGuid().ToString("N") + "@example.com";
            ServerDb.Scalar("INSERT INTO Customers (FullName, Email, QlmUsers, Registration, NoSendRegistration) " +
                "VALUES ('Mail List', @e, @e, 0, 1)", ("@e", email));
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
                string reply = await (await client.PostAsync("/api/v1/QlmApi/SubscribeToMailList", new StringContent(
                    "{\"eCustomerEmail\":\"" + email + "\",\"includeInMailList\":false}", Encoding.UTF8, "application/json")))
                    .Content.ReadAsStringAsync();
                Assert.DoesNotContain("<error", reply);
                Assert.Equal("1,0", Convert.ToString(ServerDb.Scalar(
                    "SELECT CONCAT(Registration, ',', NoSendRegistration) FROM Customers WHERE Email=@e", ("@e", email))));
            }
            finally
            {
                QlmWebService.Global.licenseValid = saved;
                ServerDb.Scalar("DELETE FROM Customers WHERE Email=@e", ("@e", email));
            }
        }
    }
}
