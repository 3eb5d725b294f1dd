// Written for part 009: web activation of the customer site (QlmWebActivation, job 2; auto-activation's page
// takes the same DownloadLicenseFile inside its handler)
// against the licence server of part 002, both in this process (the fixture of SiteLicenceServerTests). The site's own
// code makes the licence object for the key's product (GetLicenseObject) and asks the server for the licence file
// (DownloadLicenseFile: ValidateLicenseKeyEx over SOAP, then the library's ParseResults and LoadLicenseXml).
// The server keeps its products in a process-wide cache (Global.productMgr), which its own product import marks for
// reloading (Global.RefreshProducts); the test writes its product row straight into the database, so it sets the same
// mark after writing and after removing it (no reflection).
extern alias customersite;

using System;
using System.Threading.Tasks;
using QlmLicenseLib;
using Qlm.Tests.Server;
using Xunit;
using QlmCustomerSiteApp = customersite::QlmCustomerSite.QlmCustomerSiteApp;

namespace Qlm.Tests.Part009
{
    [Collection("ZallaTraEngine")]
    public class WebActivationTests : IClassFixture<SiteAndServer>
    {
        private readonly SiteAndServer hosts;
        public WebActivationTests(SiteAndServer hosts) => this.hosts = hosts;

        // The server answers ValidateLicenseKeyEx under the root the library reads (ZenvoTor; it wrote ValidateLicenseKey,
        // which left the licence file the site got unread): the site gets the key's licence file and reads its product.
        // Its elements carry the names the library reads (computerID, status, pckey...; the server's written names were
        // ComputerID, Status, LicenseKey...). (No computer is bound: see README, Part 009.)
        [Fact]
        public async Task WebActivationGetsTheLicenceFileOfTheKey()
        {
            int productId = SoapSelectorTests.PrepareServer();
            QlmWebService.Global.RefreshProducts = true;
            try
            {
                string key;
                using (var client = hosts.Server.CreateClient())
                    key = SoapSelectorTests.KeyOf(await SoapSelectorTests.Post(client, SoapSelectorTests.IssueKey(productId)));

                string reply = await hosts.Run(context =>
                {
                    QlmLicense license = QlmCustomerSiteApp.GetLicenseObject(QlmCustomerSiteApp.GetContext(), key, productId, 1, 0, string.Empty, out string error);
                    ILicenseInfo info = QlmCustomerSiteApp.DownloadLicenseFile(SiteAndServer.Plain(license), new LicenseInfo { ActivationKey = key },
                        "PC-WEB-1", "HOST-WEB-1", string.Empty, string.Empty, out string licenceFile, out string message);
                    return $"{info.ProductID}|{info.RegisteredComputerID}|{licenceFile}";
                });

                string[] parts = reply.Split('|', 3);
                Assert.Equal(productId.ToString(), parts[0]);
                Assert.Equal("PC-WEB-1", parts[1]);
                Assert.Contains($"<avkey>{key}</avkey>", parts[2]);
                // So on a server of Umm al-Qura (ar-SA) too (its fraud check logged the key's unset expiry in that calendar and
                // threw, and the licence file was refused)
                System.Globalization.CultureInfo.DefaultThreadCurrentCulture = new System.Globalization.CultureInfo("ar-SA");
                try { Assert.Equal(productId.ToString(), await hosts.Run(context => QlmCustomerSiteApp.DownloadLicenseFile(SiteAndServer.Plain(QlmCustomerSiteApp.GetLicenseObject(QlmCustomerSiteApp.GetContext(),
                    key, productId, 1, 0, string.Empty, out _)), new LicenseInfo { ActivationKey = key }, "PC-WEB-1", "HOST-WEB-1", string.Empty, string.Empty, out _, out _).ProductID.ToString())); }
                finally { System.Globalization.CultureInfo.DefaultThreadCurrentCulture = null; }
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM LicenseKeys WHERE ProductID = @p", ("@p", productId));
                SoapSelectorTests.RemoveProduct(productId);
                QlmWebService.Global.RefreshProducts = true;
            }
        }
    }
}
