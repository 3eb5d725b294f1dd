// Written (session 9, issue 3, branch s9-002dl): job 7 (floating and offline licences) as the client library reads the
// server's replies: QlmLicense.CheckOutForOfflineUsage and SetFloatingLicenseLocation (REST, the library's argument
// encryption off, as the server's) against the licence server started on this machine: a check-out of a key it holds, and
// both calls for a key it does not hold.
using System;
using QlmLicenseLib;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class FloatingOfflineRepliesTests
    {
        private static QlmLicense Client()
        {
            var license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;
            return license;
        }

        // Job 7: a single-seat key checked out for offline use carries the chosen offline expiry date on the server.
        [Fact]
        public void OfflineCheckOutSetsTheKeysOfflineExpiry()
        {
            ServerDb.LoadSchema(odbc: true);
            string key = "OFFLINE" + Guid.NewGuid().ToString("N").ToUpperInvariant();
            ServerDb.Scalar("INSERT INTO LicenseKeys (ActivationKey, NumLicenses) VALUES (@k, 1)", ("@k", key));
            try
            {
                using var factory = ServerHost.Listening(0, "encryptArgs", "false");
                string url = factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi";

                bool done = Client().CheckOutForOfflineUsage(url, key, "PC-OFF", new DateTime(2031, 5, 6), out string message);

                Assert.True(done, message);
                Assert.Equal(new DateTime(2031, 5, 6), Convert.ToDateTime(ServerDb.Scalar("SELECT OfflineExpiryDate FROM LicenseKeys WHERE ActivationKey = @k", ("@k", key))));
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM LicenseKeys WHERE ActivationKey = @k", ("@k", key));
            }
        }

        // The server's refusal of a check-out for an unknown key reaches the caller as a failure with its message (the
        // reply's root was CheckOutOfflineUsageResult, which ParseResults does not read: success with no message).
        [Fact]
        public void OfflineCheckOutOfAnUnknownKeyFails()
        {
            ServerDb.LoadSchema(odbc: true);
            using var factory = ServerHost.Listening(0, "encryptArgs", "false");
            string url = factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi";

            bool done = Client().CheckOutForOfflineUsage(url, "NOKEY" + Guid.NewGuid().ToString("N"), "PC-OFF",
                DateTime.Today.AddDays(7), out string message);

            Assert.False(done);
            Assert.False(string.IsNullOrEmpty(message));
        }

        // Setting the floating licence location of an unknown key is a failure (root SetFloatingLicenseLocation: success).
        [Fact]
        public void FloatingLocationOfAnUnknownKeyFails()
        {
            ServerDb.LoadSchema(odbc: true);
            using var factory = ServerHost.Listening(0, "encryptArgs", "false");
            string url = factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi";

            bool done = Client().SetFloatingLicenseLocation(url, "NOKEY" + Guid.NewGuid().ToString("N"), "Office", out string response);

            Assert.False(done, response);
        }
    }
}
