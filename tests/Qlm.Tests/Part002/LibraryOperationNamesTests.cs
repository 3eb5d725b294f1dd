// Written for part 002: the client library's REST calls posted under the operation of their own
// name (job 4: validate a licence), against the licence server started on this machine behind its licence check (the
// test's own call), arguments plain.
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using QlmLicenseLib;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class LibraryOperationNamesTests
    {
        // A key of two licences (set on its row) activated on a
        // computer, validated there by the library's ValidateLicenseKeyEx2 with the activation's own user data: the key's
        // activation log row of that computer holds it. The library posted the call as ValidateLicenseKeyEx, whose route
        // drops aLogUserData1.
        [Fact]
        public void ValidateLicenseKeyEx2WritesTheActivationUserData()
        {
            ServerDb.LoadSchema(odbc: true);
            using var licence = ServerHost.KeepLicence(true);
            using var factory = ServerHost.Listening(0, "encryptArgs", "false", "defaultQlmVersion", "6.0.00");
            ZallaTra.ZallaTraFactory.Initialize("odbc");
            int product = RestRoutesTests.NewProduct();
            QlmWebService.Global.RefreshProducts = true;
            string url = factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi", pc = "PC-OPN-" + product;
            using var client = new HttpClient();
            string Post(string operation, string json) =>
                client.PostAsync(url + "/" + operation, new StringContent(json, Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result;

            string key = XDocument.Parse(Post("IssueActivationKey", RestRoutesTests.IssueJson(product))).Root.Value.Trim();
            ServerDb.Scalar("UPDATE LicenseKeys SET NumLicenses=2, AvailableLicenses=2 WHERE ActivationKey=@k", ("@k", key));
            string reply = Post("ActivateKeyEx", "{\"eActivationKey\":\"" + key + "\",\"pcid\":\"" + pc + "\",\"computerName\":\"box\",\"productID\":" +
                product + ",\"majorVersion\":1,\"minorVersion\":0,\"qlmVersion\":\"6.0.00\"}");
            string computerKey = Regex.Match(reply, "<pckey>([A-Z0-9]+)</pckey>").Groups[1].Value;

            var license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;
            license.ValidateLicenseKeyEx2(url, key, computerKey, pc, "box", "6.0.00", string.Empty, "seat-data", string.Empty, string.Empty,
                product, 1, 0, false, false);

            Assert.Equal("seat-data", ServerDb.Scalar("SELECT UserData1 FROM ActivationLog WHERE ActivationKey=@k AND ComputerID=@c",
                ("@k", key), ("@c", pc)) as string);

            // A computer of the blocked-ID list (hidden names: the stand-in's numbers) gets its status as the
            // number the library reads (it was the enum's name, read as 0).
            ServerDb.SetProperty("69066", "79729", pc + "B");
            QlmWebService.Global.RefreshServerProperties = true;
            reply = license.ValidateLicenseKeyEx2(url, key, string.Empty, pc + "B", "box2", "6.0.00", string.Empty, string.Empty,
                string.Empty, string.Empty, product, 1, 0, false, false);
            ServerDb.Scalar("DELETE FROM ServerProperties WHERE Category = '69066'");
            var info = new LicenseInfo();
            info.LoadLicenseXml(reply, pc + "B");
            Assert.True(256 == info.LicenseStatus, reply);

            // A key ended in the past with no duration (a renewal after the downgrade cleared both leaves it so) is
            // refused as expired (the fraud check read the end date only when the duration was set: valid, no date).
            ServerDb.Scalar("UPDATE LicenseKeys SET SubscriptionDuration=NULL, SubscriptionExpiryDate='2020-01-01' WHERE ActivationKey=@k", ("@k", key));
            Assert.Contains("<errorCode>5</errorCode>", Post("ValidateLicenseKeyEx", "{\"activationKey\":\"" + key + "\",\"computerKey\":\"" +
                computerKey + "\",\"computerID\":\"" + pc + "\",\"productID\":-1,\"majorVersion\":-1,\"minorVersion\":-1}"));
            // so for a client of Umm al-Qura (ar-SA), a key past its own end with no end on its row (the refusal's
            // text wrote the unset date in that calendar and threw: 2032)
            key = XDocument.Parse(Post("IssueActivationKey", RestRoutesTests.IssueJson(product).Replace(System.DateTime.Today.Year + 5 + "-", "2020-"))).Root.Value.Trim();
            ServerDb.Scalar("UPDATE LicenseKeys SET SubscriptionExpiryDate=NULL WHERE ActivationKey=@k", ("@k", key));
            client.DefaultRequestHeaders.Add("X-QLM-Culture", "ar-SA");
            Assert.Contains("<errorCode>5</errorCode>", Post("ValidateLicenseKeyEx", "{\"activationKey\":\"" + key + "\",\"computerID\":\"" + pc +
                "\",\"qlmVersion\":\"6.0.00\",\"productID\":" + product + ",\"majorVersion\":1,\"minorVersion\":0}"));
        }

        // Job 18: the library's TestUrl posts TestUrl, whose route took GET only (405: a reachable server reported
        // as not valid); and the route answered its text again on the response that the service had started with the query
        // string (a GET broke off). Each request gets one reply: the echoed query string, then the service's text.
        [Fact]
        public void TestUrlAnswersTheLibraryAndAGetOnce()
        {
            using var factory = ServerHost.Listening(0);
            string url = factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi";
            var license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);

            Assert.True(license.TestUrl(url, out string response), response);
            using var client = new HttpClient();
            string reply = client.GetStringAsync(url + "/TestUrl?probe=1").Result;
            Assert.StartsWith("probe=1", reply);
            Assert.True(reply.Length > "probe=1".Length, reply);
        }
    }
}
