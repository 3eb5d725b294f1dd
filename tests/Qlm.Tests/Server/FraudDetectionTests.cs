using System;
using QlmLicenseLib;
using QlmServerHelper;
using QlmServerUtils;
using Xunit;

namespace Qlm.Tests.Server
{
    [Collection("ZallaTraEngine")]
    public class FraudDetectionTests
    {
        // Validation and activation pass through QlmFraudDetection: a revoked key (LicenseKeys.Disabled) is refused
        // with License_Revoked and the revoked status, and a key the server never issued with License_NotFound (no result
        // writer, as the customer site calls it).
        [Fact]
        public void RevokedAndUnknownKeysAreRefused()
        {
            ServerDb.LoadSchema(odbc: true);
            string key = "R" + Guid.NewGuid().ToString("N").Substring(0, 20).ToUpperInvariant();
            ServerDb.Scalar("INSERT INTO LicenseKeys (ActivationKey, Disabled, ProductID) VALUES (@k, 1, 1)", ("@k", key));
            var context = new QlmContext(ServerDb.OdbcConnectionString);
            var fraud = new QlmFraudDetection(context, string.Empty, string.Empty, null, null, null, 3, "test");

            bool valid = fraud.ValidateLicense(key, string.Empty, "PC-1", "host1", "6", false, default, "6", false, false,
                null, out int status, out EServerErrorCode code);

            Assert.False(valid);
            Assert.Equal(EServerErrorCode.License_Revoked, code);
            Assert.Equal(2048, status);
            Assert.Equal(QlmFraudDetection.StatusValue.ErrorKeyRevoked, fraud.Status);
            Assert.Contains(key, fraud.LicenseKeyValidationMessage);

            Assert.False(fraud.ValidateLicense("NO-SUCH-KEY-" + key, string.Empty, "PC-1", "host1", "6", false, default, "6", false, false,
                null, out _, out code));
            Assert.Equal(EServerErrorCode.License_NotFound, code);
            // A key whose Disabled is NULL (UpdateLicenseInfo's "Can be set to NULL") is not read as revoked
            string nullKey = "N" + key.Substring(1);
            ServerDb.Scalar("INSERT INTO LicenseKeys (ActivationKey, Disabled, ProductID) VALUES (@k, NULL, 1)", ("@k", nullKey));
            fraud.ValidateLicense(nullKey, string.Empty, "PC-1", "host1", "6", false, default, "6", false, false, null, out status, out code);
            Assert.Equal(EServerErrorCode.License_NoProduct, code); // past the revoked check (was UnknownError: DBNull read)
            // A country listed as "it" is blocked for an address the lookup service places in IT, under Turkish rules too
            using var geo = new System.Net.HttpListener(); int port = OnThisMachine.FreePort(); geo.Prefixes.Add($"http://127.0.0.1:{port}/"); geo.Start();
            _ = System.Threading.Tasks.Task.Run(() => { var c = geo.GetContext(); c.Response.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes("{\"success\":true,\"country_code\":\"IT\"}")); c.Response.Close(); });
            ServerDb.Scalar("INSERT INTO ServerProperties (Category, PropertyName, PropertyValue, PropertyType) VALUES ('security', 'geoLocationServiceUrl', @u, 'string'), " +
                "(@k, 'countries', 'fr;it', 'string')", ("@u", $"http://127.0.0.1:{port}"), ("@k", key));
            var culture = System.Globalization.CultureInfo.CurrentCulture; System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("tr-TR");
            try { Assert.True(new QlmFraudDetection(context, "", "", null, null, new QlmServerPropertyMgr(context), 3, "test").IsCountryBlocked("10.1.2.3", key, "countries", out _)); }
            finally { System.Globalization.CultureInfo.CurrentCulture = culture; ServerDb.Scalar("DELETE FROM ServerProperties WHERE Category IN ('security', @k) AND PropertyName IN ('geoLocationServiceUrl', 'countries')", ("@k", key)); }
        }
    }
}
