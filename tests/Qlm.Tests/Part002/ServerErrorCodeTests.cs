// Written for part 002: the server's refusal codes as the library's written EServerErrorCode
// reads them, against the licence server started on this machine behind its licence check (the test's own call).
using System;
using QlmLicenseLib;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class ServerErrorCodeTests
    {
        // Floating licences (job 7): a cloud floating seat checked in twice; the second release finds no activation of
        // the key (the server refuses with 216), which the helper counts as checked in. The written enum numbered
        // License_Release_NotActivated 12, so the second check-in failed.
        [Fact]
        public async System.Threading.Tasks.Task SecondCheckInOfAFloatingSeatSucceeds()
        {
            ServerDb.LoadSchema(odbc: true);
            using var licence = ServerHost.KeepLicence(true);
            using var factory = ServerHost.Listening(0, "encryptArgs", "false");
            ZallaTra.ZallaTraFactory.Initialize("odbc");
            string url = factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi";
            int product = RestRoutesTests.NewProduct();
            using var http = new System.Net.Http.HttpClient();
            var issued = await http.PostAsync(url + "/IssueActivationKey", new System.Net.Http.StringContent(
                RestRoutesTests.IssueJson(product), System.Text.Encoding.UTF8, "application/json"));
            string key = System.Xml.Linq.XDocument.Parse(await issued.Content.ReadAsStringAsync()).Root.Value.Trim();
            var license = new QlmLicense(true, string.Empty, string.Empty, string.Empty, false);
            license.DefineProduct(product, "Rest " + product, 1, 0, "{B6163D99-F46A-4580-BB42-BF276A507A14}", Guid.NewGuid().ToString());
            license.WebServiceUtils.EncryptArgs = false;
            license.DefaultWebServiceUrl = url;
            license.ActivateLicense(url, key, "PC-SEAT" + product, "box", "6.0.00", string.Empty, out _);
            var seat = new QlmCloudFloatingLicenseHelper(license, key, "PC-SEAT" + product, string.Empty);

            Assert.True(seat.CheckinLicense(out string first), first);
            Assert.True(seat.CheckinLicense(out string second), second);
        }

        // Floating licences (job 7): the location of a floating key set while the server cannot reach its database. The
        // update's failure was only logged and the reply closed empty, which the library read as success.
        [Fact]
        public void FloatingLocationNotStoredFails()
        {
            using var licence = ServerHost.KeepLicence(true);
            using var factory = ServerHost.Listening(0, "encryptArgs", "false",
                "QlmWebServiceSettings:ConnectionString", "Driver={MariaDB Unicode};Server=127.0.0.1;Port=1;Database=qlm;User=qlm;Password=qlm;Option=2");
            var license = new QlmLicense(true, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;

            Assert.False(license.SetFloatingLicenseLocation(factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi",
                "NOKEY" + Guid.NewGuid().ToString("N"), "office", out string response), response);
        }
    }
}
