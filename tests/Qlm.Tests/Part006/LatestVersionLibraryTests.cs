using System;
using Qlm.Tests.Server;
using QlmLicenseLib;
using Xunit;

namespace Qlm.Tests.Part006
{
    [Collection("ZallaTraEngine")]
    public class LatestVersionLibraryTests
    {
        // Job: check for updates. The library's own QlmLicense.GetLatestVersion (REST address and SOAP address) and
        // GetLatestEligibleVersion (no key: the server falls back to the latest version; behind the server's licence
        // check, which the test passes by setting Global.licenseValid itself) against the part 002 server on this
        // machine give the product's latest version, download address and notes (read by ParseResults).
        [Fact]
        public void LibraryGetsTheLatestVersionUrlAndNotesFromTheServer()
        {
            ServerDb.LoadSchema();
            ServerDb.SetProperty("security", "enableLegacyWebService", "true"); // the SOAP address is on only when switched on
            int id = 900000 + Random.Shared.Next(90000);
            ServerDb.Scalar("INSERT INTO Products (ID, ProductName, Major, Minor, GUID, ReleaseDate, LatestVersion, LatestVersionUrl, " +
                "LatestVersionNotes) VALUES (@id, 'Latest', '2', '0', @guid, '2024-06-01', '2.3', 'http://127.0.0.1/dl/2.3', 'fixes')",
                ("@id", id), ("@guid", Guid.NewGuid().ToString()));
            using var licence = ServerHost.KeepLicence();
            try
            {
                using var factory = ServerHost.Listening(0);
                ZallaTra.ZallaTraFactory.Initialize("odbc");
                string root = factory.ClientOptions.BaseAddress.ToString().TrimEnd('/');
                var license = new QlmLicense(true, string.Empty, string.Empty, string.Empty, false);
                license.WebServiceUtils.EncryptArgs = false;
                foreach (string url in new[] { root + "/api/v1/QlmApi", root + "/" })
                {
                    string version = license.GetLatestVersion(url, id, 2, 0, out string downloadUrl, out string notes, out string response);
                    Assert.True(version == "2.3", response);
                    Assert.Equal("http://127.0.0.1/dl/2.3", downloadUrl);
                    Assert.Equal("fixes", notes);
                }

                QlmWebService.Global.licenseValid = true;
                string eligible = license.GetLatestEligibleVersion(root + "/api/v1/QlmApi", string.Empty, string.Empty, id, 2, 0,
                    out string eligibleUrl, out string eligibleNotes, out string eligibleResponse);
                Assert.True(eligible == "2.3", eligibleResponse);
                Assert.Equal("http://127.0.0.1/dl/2.3", eligibleUrl);
                Assert.Equal("fixes", eligibleNotes);
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM Products WHERE ID=@id", ("@id", id));
            }
        }
    }
}
