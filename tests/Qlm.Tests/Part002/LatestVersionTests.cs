using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class LatestVersionTests
    {
        // Job: the latest version of a product (REST GetLatestVersion; GetLatestEligibleVersion without a key falls back
        // to it, behind the server's licence check, which the test passes by setting Global.licenseValid itself). The
        // reply is read with the client library's own parsers.
        [Fact]
        public async Task LatestVersionComesFromTheNewestReleaseOfTheProduct()
        {
            ServerDb.LoadSchema();
            int id = 900000 + Random.Shared.Next(90000);
            const string insert = "INSERT INTO Products (ID, ProductName, Major, Minor, GUID, ReleaseDate, LatestVersion, " +
                "LatestVersionUrl, LatestVersionNotes) VALUES (@id, 'Latest', @major, '0', @guid, @date, @latest, @url, @notes)";
            ServerDb.Scalar(insert, ("@id", id), ("@major", "1"), ("@guid", Guid.NewGuid().ToString()), ("@date", "2023-01-01"),
                ("@latest", "1.5"), ("@url", "http://127.0.0.1/dl/1.5"), ("@notes", "old"));
            ServerDb.Scalar(insert, ("@id", id), ("@major", "2"), ("@guid", Guid.NewGuid().ToString()), ("@date", "2024-06-01"),
                ("@latest", "2.3"), ("@url", "http://127.0.0.1/dl/2.3"), ("@notes", "new"));
            using var licence = ServerHost.KeepLicence();
            try
            {
                using var factory = ServerHost.Create("encryptArgs", "false");
                using var client = factory.CreateClient();
                ZallaTra.ZallaTraFactory.Initialize("odbc");
                string body = "{\"productID\":" + id + ",\"majorVersion\":-1,\"minorVersion\":-1}";

                string latest = await (await client.PostAsync("/api/v1/QlmApi/GetLatestVersion",
                    new StringContent(body, Encoding.UTF8, "application/json"))).Content.ReadAsStringAsync();
                QlmLicenseLib.ILicenseInfo info = new QlmLicenseLib.LicenseInfo();
                string message = string.Empty;
                Assert.True(new QlmLicenseLib.QlmLicense().ParseResults(latest, ref info, ref message), latest);
                Assert.Equal("2.3", info.LatestVersion);
                Assert.Equal("http://127.0.0.1/dl/2.3", info.LatestVersionUrl);
                // A major version asked for gets its own release's
                latest = await (await client.PostAsync("/api/v1/QlmApi/GetLatestVersion", new StringContent(body.Replace("\"majorVersion\":-1",
                    "\"majorVersion\":1"), Encoding.UTF8, "application/json"))).Content.ReadAsStringAsync();
                Assert.True(new QlmLicenseLib.QlmLicense().ParseResults(latest, ref info, ref message), latest);
                Assert.Equal("1.5", info.LatestVersion);

                QlmWebService.Global.licenseValid = true;
                string eligible = await (await client.PostAsync("/api/v1/QlmApi/GetLatestEligibleVersion",
                    new StringContent(body, Encoding.UTF8, "application/json"))).Content.ReadAsStringAsync();
                QlmLicenseLib.QlmLicenseWebServiceExtensions.ParseGetLatestVersionResponse(eligible, out string version, out _, out _, out _);
                Assert.Equal("2.3", version);

                // A key asked by its computer key alone (GetLatestEligibleVersionHttp takes either key) is held to its
                // maintenance date too: the computer-key lookup stood inside the activation-key branch.
                ServerDb.Scalar("INSERT INTO LicenseKeys (ActivationKey, ComputerKey, ProductID, MaintenanceRenewalDate) " +
                    "VALUES (@k, @k, @id, '2024-03-01')", ("@k", "CK" + id), ("@id", id));
                eligible = await (await client.PostAsync("/api/v1/QlmApi/GetLatestEligibleVersion", new StringContent(
                    "{\"computerKey\":\"CK" + id + "\"," + body.Substring(1), Encoding.UTF8, "application/json"))).Content.ReadAsStringAsync();
                info = new QlmLicenseLib.LicenseInfo();
                Assert.True(new QlmLicenseLib.QlmLicense().ParseResults(eligible, ref info, ref message), eligible);
                Assert.Equal("1v0", info.EligibleVersion);

                // The key as a client holds it, with dashes (the library sends it as given), is the stored key
                // (the written NormalizeActivationKey kept them: no row, so the newest version, 2.3, was offered).
                eligible = await (await client.PostAsync("/api/v1/QlmApi/GetLatestEligibleVersion", new StringContent(
                    "{\"activationKey\":\"ck" + id.ToString().Insert(3, "-") + "\"," + body.Substring(1), Encoding.UTF8, "application/json"))).Content.ReadAsStringAsync();
                info = new QlmLicenseLib.LicenseInfo();
                Assert.True(new QlmLicenseLib.QlmLicense().ParseResults(eligible, ref info, ref message), eligible);
                Assert.Equal("1v0", info.EligibleVersion);
                // So the computer key alone, dashed (it was looked up as sent: the newest version offered).
                eligible = await (await client.PostAsync("/api/v1/QlmApi/GetLatestEligibleVersion", new StringContent(
                    "{\"computerKey\":\"CK" + id.ToString().Insert(3, "-") + "\"," + body.Substring(1), Encoding.UTF8, "application/json"))).Content.ReadAsStringAsync();
                info = new QlmLicenseLib.LicenseInfo();
                Assert.True(new QlmLicenseLib.QlmLicense().ParseResults(eligible, ref info, ref message), eligible);
                Assert.Equal("1v0", info.EligibleVersion);

                // A release as the product upload leaves it (LatestVersion NULL) answers an empty latest version
                // (the cast of the NULL threw: error 3000), as the maintenance branch's product manager reads the column.
                ServerDb.Scalar("INSERT INTO Products (ID, ProductName, Major, Minor, GUID, ReleaseDate) VALUES (@id, 'Latest', '3', '0', @guid, " +
                    "'2025-01-01')", ("@id", id), ("@guid", Guid.NewGuid().ToString()));
                latest = await (await client.PostAsync("/api/v1/QlmApi/GetLatestVersion", new StringContent(
                    body.Replace("-1,", "3,"), Encoding.UTF8, "application/json"))).Content.ReadAsStringAsync();
                Assert.True(new QlmLicenseLib.QlmLicense().ParseResults(latest, ref info, ref message), latest);
                // GetProductInfo read its NULL Features and latest-version columns typed (error 3000).
                latest = await (await client.PostAsync("/api/v1/QlmApi/GetProductInfo", new StringContent("{\"eProductName\":\"Latest\",\"productID\":" +
                    id + ",\"major\":3,\"minor\":0}", Encoding.UTF8, "application/json"))).Content.ReadAsStringAsync();
                Assert.True(latest.Contains("<LatestVersionNotes></LatestVersionNotes>"), latest);
                // So does GetProductFeatures for the same NULL Features (read typed, it threw: an exception error, no features).
                latest = await (await client.PostAsync("/api/v1/QlmApi/GetProductFeatures", new StringContent("{\"eProductName\":\"Latest\"," +
                    "\"productID\":" + id + ",\"majorVersion\":3,\"minorVersion\":0}", Encoding.UTF8, "application/json"))).Content.ReadAsStringAsync();
                Assert.True(latest.Contains("<Features></Features>"), latest);
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM LicenseKeys WHERE ProductID=@id", ("@id", id));
                ServerDb.Scalar("DELETE FROM Products WHERE ID=@id", ("@id", id));
            }
        }

        // The library's UpdateProductLatestVersionInformation (argument encryption
        // off, as the server's) reads the reply with ParseResults, which reads the root ZenvoTor only: the server's refusal
        // (the update switched off) stood under the root UpdateProductLatestVersionInformation and read as success.
        [Fact]
        public void RefusedLatestVersionUpdateFails()
        {
            ServerDb.LoadSchema(odbc: true);
            using var factory = ServerHost.Listening(0, "encryptArgs", "false", "enableUploadProducts", "false");
            var license = new QlmLicenseLib.QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;
            string url = factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi";

            Assert.False(license.UpdateProductLatestVersionInformation(url, "<args><v>2.0</v></args>", 10, 1, 0, out string message));
            Assert.False(string.IsNullOrWhiteSpace(message));
        }

        // The server's own licence refusal (the state its check leaves, set by the test) is no empty ZenvoTor reply,
        // which the library would read as a successful update.
        [Fact]
        public void LatestVersionUpdateRefusedByTheServersLicenceFails()
        {
            ServerDb.LoadSchema(odbc: true);
            using var licence = ServerHost.KeepLicence();
            ServerHost.RefuseLicence();
            using var factory = ServerHost.Listening(0, "encryptArgs", "false", "enableUploadProducts", "true");
            var license = new QlmLicenseLib.QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;
            string url = factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi";

            Assert.False(license.UpdateProductLatestVersionInformation(url, "<args><v>2.0</v></args>", 10, 1, 0, out string message));
            Assert.Contains("(test)", message);
        }
    }
}
