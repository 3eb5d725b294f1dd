// Written for part 002: the server's revocation check (QlmLicenseServiceRest.IsLicenseKeyRevoked,
// REST IsLicenseKeyValid; also run before a subscription is renewed) on a key that was revoked.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class RevokedKeyCheckTests
    {
        // A revocation writes the key's Disabled flag (LicenseKeysTableAdapter.RevokeLicense); the check reads the column
        // Revoked, which the written schema held apart with default 0, so a revoked key was answered as valid.
        [Fact]
        public async Task RevokedKeyIsReportedRevoked()
        {
            ServerDb.LoadSchema();
            string key = "S11E" + Guid.NewGuid().ToString("N");
            ServerDb.Scalar("INSERT INTO LicenseKeys (ActivationKey, Disabled) VALUES (@k, 1)", ("@k", key));
            using var licence = ServerHost.KeepLicence(true);
            try
            {
                using var factory = ServerHost.Create("encryptArgs", "false");
                using var client = factory.CreateClient();
                ZallaTra.ZallaTraFactory.Initialize("odbc");
                string reply = await (await client.PostAsync("/api/v1/QlmApi/IsLicenseKeyValid", new StringContent(
                    "{\"eActivationKey\":\"" + key + "\"}", Encoding.UTF8, "application/json"))).Content.ReadAsStringAsync();
                Assert.Contains("201", reply);
                Assert.DoesNotContain("Valid license key", reply);
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM LicenseKeys WHERE ActivationKey=@k", ("@k", key));
            }
        }
    }
}
