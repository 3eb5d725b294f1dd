// Written for part 002: jobs 7, 11 and 13 of the licence server through the library's own calls (REST address)
// and the host's routes: floating location and offline check-out stored, an audit entry stored, and the server's own
// licence check refusing from the state the server starts in (no licence key in its DbInfo row).
using System;
using System.Net.Http;
using System.Text;
using Qlm.Tests.Server;
using QlmLicenseLib;
using Xunit;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class FloatingAuditAndLicenceCheckTests
    {
        // Job 7: the library's SetFloatingLicenseLocation and CheckOutForOfflineUsage store the location and the offline
        // expiry on the key's row, and the server's GetFloatingLicenseLocation reads the location back. For a key the
        // server does not hold both are refused; the replies' roots were "SetFloatingLicenseLocation" and
        // "CheckOutOfflineUsageResult", which the library's ParseResults does not read, so it reported success.
        [Fact]
        public void FloatingLocationAndOfflineCheckOutAreStored()
        {
            ServerDb.LoadSchema();
            string key = "S9F" + Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant();
            var until = new DateTime(2027, 1, 15, 10, 0, 0);
            ServerDb.Scalar("INSERT INTO LicenseKeys (ActivationKey, ComputerID, NumLicenses) VALUES (@k, 'PC-S9', 1)", ("@k", key));
            try
            {
                using var factory = ServerHost.Listening(0, "encryptArgs", "false");
                ZallaTra.ZallaTraFactory.Initialize("odbc");
                string url = factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi";
                var license = new QlmLicense(true, string.Empty, string.Empty, string.Empty, false);
                license.WebServiceUtils.EncryptArgs = false;

                Assert.True(license.SetFloatingLicenseLocation(url, key, "HKBand", out string set), set);
                using var http = new HttpClient();
                string location = http.PostAsync(url + "/GetFloatingLicenseLocation", new StringContent("{\"eActivationKey\":\"" + key + "\"}",
                    Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result;
                Assert.Contains(">HKBand<", location);
                Assert.True(license.CheckOutForOfflineUsage(url, key, "PC-S9", until, out string checkedOut), checkedOut);
                Assert.Equal(until, ServerDb.Scalar("SELECT OfflineExpiryDate FROM LicenseKeys WHERE ActivationKey=@k", ("@k", key)));
                // A key of two seats keeps it on the computer's activation-log row
                ServerDb.Scalar("INSERT INTO LicenseKeys (ActivationKey, NumLicenses) VALUES (@k, 2); " +
                    "INSERT INTO ActivationLog (ActivationKey, ComputerID) VALUES (@k, 'PC-S9'), (@k, 'PC-S8')", ("@k", key + "M"));
                Assert.True(license.CheckOutForOfflineUsage(url, key + "M", "PC-S9", until, out checkedOut), checkedOut);
                Assert.Equal(until, ServerDb.Scalar("SELECT OfflineExpiryDate FROM ActivationLog WHERE ActivationKey=@k AND ComputerID='PC-S9'", ("@k", key + "M")));
                // and only on that computer's row
                Assert.Equal(DBNull.Value, ServerDb.Scalar("SELECT OfflineExpiryDate FROM ActivationLog WHERE ActivationKey=@k AND ComputerID='PC-S8'", ("@k", key + "M")));

                Assert.False(license.SetFloatingLicenseLocation(url, key + "X", "HKBand", out _));
                Assert.False(license.CheckOutForOfflineUsage(url, key + "X", "PC-S9", until, out _));
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM LicenseKeys WHERE ActivationKey IN (@k, @m); DELETE FROM ActivationLog WHERE ActivationKey=@m",
                    ("@k", key), ("@m", key + "M"));
            }
        }

        // Job 11: an entry sent by the library's LogToAuditTrail (behind the server's licence check, passed by the test)
        // lands in the AuditTrail table with its id, category, description and owner.
        [Fact]
        public void AuditEntryLandsInTheAuditTrail()
        {
            ServerDb.LoadSchema();
            string category = "S9A" + Guid.NewGuid().ToString("N").Substring(0, 16);
            using var licence = ServerHost.KeepLicence(true);
            try
            {
                using var factory = ServerHost.Listening(0, "encryptArgs", "false");
                ZallaTra.ZallaTraFactory.Initialize("odbc");
                string url = factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi";
                var license = new QlmLicense(true, string.Empty, string.Empty, string.Empty, false);
                license.WebServiceUtils.EncryptArgs = false;

                string reply = QlmLicenseWebServiceExtensions.LogToAuditTrail(license, url, category, "keys exported", "admin", 4242);

                Assert.Contains("<result>OK</result>", reply);
                Assert.Equal("4242|keys exported|admin", ServerDb.Scalar(
                    "SELECT CONCAT_WS('|', EventID, EventDescription, EventOwner) FROM AuditTrail WHERE EventCategory=@c", ("@c", category)));
                // A description over 64 KB is stored (the first commit's adapter takes it unbounded)
                Assert.Contains("<result>OK</result>", QlmLicenseWebServiceExtensions.LogToAuditTrail(license, url, category, new string('d', 70000), "admin", 4243));
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM AuditTrail WHERE EventCategory=@c", ("@c", category));
            }
        }

        // Job 13: started as the other tests start it, but with the licence neither taken as valid nor refused by the
        // test (the state of a server that has checked nothing yet), a guarded route runs the server's own check
        // (CheckLicense: the DbInfo row's LicenseKey, none on a new database) and answers its refusal, which is cached.
        [Fact]
        public void GuardedRouteIsRefusedByTheServersOwnCheck()
        {
            ServerDb.LoadSchema();
            using var licence = ServerHost.KeepLicence(false);
            QlmWebService.Global.licenseMessage = string.Empty;
            using var factory = ServerHost.Create();
            using var client = factory.CreateClient();

            string refused = client.GetStringAsync("/api/v1/QlmApi/ValidateLicenseHttp?is_avkey=ABC&is_pcid=PC1").Result;

            Assert.Contains("<error>The license server has no license key.</error>", refused);
            Assert.False(QlmWebService.Global.licenseValid);
            Assert.Equal("The license server has no license key.", QlmWebService.Global.licenseMessage);
        }
    }
}
