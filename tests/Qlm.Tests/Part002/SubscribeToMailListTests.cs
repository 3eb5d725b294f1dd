// Written (session 7, issue 3): REST SubscribeToMailList through the host, behind the server's licence check.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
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
            ServerDb.LoadSchema();
            string email = "mail" + Guid.NewGuid().ToString("N") + "@example.com";
            ServerDb.Scalar("INSERT INTO Customers (FullName, Email, QlmUsers, Registration, NoSendRegistration, CustomerID) " +
                "VALUES ('Mail List', @e, @e, 0, 1, @c)", ("@e", email), ("@c", 902_300_000 + Random.Shared.Next(100_000)));
            using var licence = ServerHost.KeepLicence(true);
            try
            {
                using var factory = ServerHost.Create("encryptArgs", "false");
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
                ServerDb.Scalar("DELETE FROM Customers WHERE Email=@e", ("@e", email));
            }
        }
    }
}
