// Written for part 002: REST SubscribeToMailList through the host, behind the server's licence check.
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
        // said "unsubscribed". A customer the server added (AddUser) is found too (QlmUsers held nothing), and
        // SubscribeToMailListHttp hands the address on unencrypted with encryptArgs off (not "Customer not found").
        [Fact]
        public async Task UnsubscribeMarksTheCustomersRow()
        {
            ServerDb.LoadSchema();
            string email = "mail" + Guid.NewGuid().ToString("N") + "@example.com";
            using var licence = ServerHost.KeepLicence(true);
            try
            {
                using var factory = ServerHost.Create("encryptArgs", "false");
                using var client = factory.CreateClient();
                ZallaTra.ZallaTraFactory.Initialize("odbc");
                await client.PostAsync("/api/v1/QlmApi/AddUser", new StringContent("{\"customerName\":\"Mail List\",\"eCustomerEmail\":\"" +
                    email + "\",\"includeInMailList\":false}", Encoding.UTF8, "application/json"));
                string reply = await (await client.PostAsync("/api/v1/QlmApi/SubscribeToMailList", new StringContent(
                    "{\"eCustomerEmail\":\"" + email + "\",\"includeInMailList\":false}", Encoding.UTF8, "application/json")))
                    .Content.ReadAsStringAsync();
                Assert.DoesNotContain("<error", reply);
                Assert.Contains("unsubscribed", reply); // and says so
                Assert.Equal("1,0", Convert.ToString(ServerDb.Scalar(
                    "SELECT CONCAT(Registration, ',', NoSendRegistration) FROM Customers WHERE Email=@e", ("@e", email))));
                await client.GetAsync("/SubscribeToMailListHttp?Email=" + Uri.EscapeDataString(email) + "&addToList=true");
                Assert.Equal("1,1", Convert.ToString(ServerDb.Scalar(
                    "SELECT CONCAT(Registration, ',', NoSendRegistration) FROM Customers WHERE Email=@e", ("@e", email))));
                // An address differing by an accent only does not take this customer off the list (MariaDB's collation).
                await client.GetAsync("/SubscribeToMailListHttp?Email=" + Uri.EscapeDataString("má" + email.Substring(2)) + "&addToList=false");
                Assert.Equal(1L, Convert.ToInt64(ServerDb.Scalar("SELECT NoSendRegistration FROM Customers WHERE Email=@e", ("@e", email))));
                // The plain form takes the customer off the list as well, and no other customer's row is marked
                ServerDb.Scalar("INSERT INTO Customers (FullName, Email) VALUES ('Other', @o)", ("@o", "other" + email));
                await client.GetAsync("/SubscribeToMailListHttp?Email=" + Uri.EscapeDataString(email) + "&addToList=false");
                Assert.Equal("1,0,", Convert.ToString(ServerDb.Scalar("SELECT CONCAT(Registration, ',', NoSendRegistration, ',', " +
                    "(SELECT COALESCE(MAX(Registration), '') FROM Customers WHERE Email=@o)) FROM Customers WHERE Email=@e", ("@e", email), ("@o", "other" + email))));
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM Customers WHERE Email IN (@e, @o)", ("@e", email), ("@o", "other" + email));
            }
        }
    }
}
