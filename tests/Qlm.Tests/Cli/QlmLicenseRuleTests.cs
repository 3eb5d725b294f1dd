using System.IO;
using QlmLicenseLib;
using Xunit;

namespace Qlm.Tests.Cli
{
    /// <summary>The rules of the licence library that QlmCli's jobs rest on.</summary>
    [Collection("QlmCli")]
    public class QlmLicenseRuleTests
    {
        [Fact]
        public void SettingsSignature_AcceptsTheProductsSignature_AndRefusesAChangedFile()
        {
            var product = new TestProduct();
            string settings = product.WriteSettings("http://127.0.0.1:9/qlmservice/api");
            var license = new QlmLicense(true, string.Empty, string.Empty, string.Empty, false);
            license.RsaPublicKey = product.PublicKeyXml;

            Assert.True(license.ValidateSettingsFile(settings, out _));

            File.WriteAllText(settings, File.ReadAllText(settings).Replace("127.0.0.1:9", "127.0.0.1:8"));
            Assert.False(license.ValidateSettingsFile(settings, out _));
        }

        [Fact]
        public void SettingsSignature_RefusesAnotherProductsKey()
        {
            string settings = new TestProduct().WriteSettings("http://127.0.0.1:9/qlmservice/api");
            var license = new QlmLicense(true, string.Empty, string.Empty, string.Empty, false);
            license.RsaPublicKey = new TestProduct().PublicKeyXml;

            Assert.False(license.ValidateSettingsFile(settings, out _));
        }

        // The activation call of the job reaches the transport and reports the failed call against
        // the licence server's URL on this machine (nothing listens on port 9). The arguments go
        // unencrypted: the library's argument key does not decrypt in this repository.
        [Fact]
        public void Activation_ReachesTheTransport_AndReportsTheFailedCall()
        {
            const string url = "http://127.0.0.1:9/qlmservice/api";
            var license = new QlmLicense(true, string.Empty, string.Empty, string.Empty, false);
            license.DefineProduct(1, "TestProduct", 1, 0, "test-product-key", "{4F8D2D52-6F0C-4C62-9C2B-1E2A3B4C5D6E}");
            license.WebServiceUtils.EncryptArgs = false;

            license.ActivateLicenseForUserEx4(url, "TEST-KEY", string.Empty, "PC1", "PC1", license.Version,
                string.Empty, string.Empty, QlmAspService.EComputerType.PC, true, false, string.Empty, out string response);

            ILicenseInfo info = new LicenseInfo();
            string message = string.Empty;
            Assert.False(license.ParseResults(response, ref info, ref message));
            Assert.Contains("127.0.0.1", response + message);
        }

        // The release call of the deactivation job, likewise.
        [Fact]
        public void Release_ReachesTheTransport_AndReportsTheFailedCall()
        {
            const string url = "http://127.0.0.1:9/qlmservice/api";
            var license = new QlmLicense(true, string.Empty, string.Empty, string.Empty, false);
            license.DefineProduct(1, "TestProduct", 1, 0, "test-product-key", "{4F8D2D52-6F0C-4C62-9C2B-1E2A3B4C5D6E}");
            license.WebServiceUtils.EncryptArgs = false;

            license.ReleaseLicense(url, "TEST-KEY", "PC1", out string response);

            ILicenseInfo info = new LicenseInfo();
            string message = string.Empty;
            Assert.False(license.ParseResults(response, ref info, ref message));
            Assert.Contains("127.0.0.1", response + message);
        }

        // Over SOAP (a URL without /api) the calls run the client's task-based operations with .Result; an unreachable
        // server's failure, wrapped in an AggregateException past the callers' catch of WebException, does not leave the
        // library: both jobs' calls report it as a failed call.
        [Fact]
        public void SoapCalls_ToAnUnreachableServer_ReportTheFailedCall()
        {
            const string url = "http://127.0.0.1:9/qlmservice.asmx";
            var license = new QlmLicense(true, string.Empty, string.Empty, string.Empty, false);
            license.DefineProduct(1, "TestProduct", 1, 0, "test-product-key", "{4F8D2D52-6F0C-4C62-9C2B-1E2A3B4C5D6E}");
            license.WebServiceUtils.EncryptArgs = false;

            license.ActivateLicenseForUserEx4(url, "TEST-KEY", string.Empty, "PC1", "PC1", license.Version,
                string.Empty, string.Empty, QlmAspService.EComputerType.PC, true, false, string.Empty, out string activation);
            license.ReleaseLicense(url, "TEST-KEY", "PC1", out string release);

            ILicenseInfo info = new LicenseInfo();
            string message = string.Empty;
            Assert.False(license.ParseResults(activation, ref info, ref message));
            Assert.Contains(url, message);
            Assert.False(license.ParseResults(release, ref info, ref message));
            Assert.Contains(url, message);
        }
    }
}
