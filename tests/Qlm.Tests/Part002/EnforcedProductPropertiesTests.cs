// Written for part 002: activation with enforced product properties (SOAP ActivateKeyForUserEx5), behind the
// server's licence check.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using QlmLicenseLib;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class EnforcedProductPropertiesTests
    {
        private const string Ns = "http://www.licensing-vendor.example/qlmweb";

        private static string ActivateEx5(string key, int productId, string enforce) =>
            $"<ActivateKeyForUserEx5 xmlns=\"{Ns}\"><eActivationKey>{key}</eActivationKey><email>buyer@example.test</email>" +
            $"<pcid>PC-EPP</pcid><computerName>HOST-EPP</computerName><productID>{productId}</productID><majorVersion>1</majorVersion>" +
            "<minorVersion>0</minorVersion><qlmVersion>6.0.00</qlmVersion><userData1 /><affiliateID /><computerType>0</computerType>" +
            "<privacyConsent>false</privacyConsent><clientVersion>6.0.00</clientVersion><incrementActivationCount>true</incrementActivationCount>" +
            $"<enforceProductProperties>{enforce}</enforceProductProperties></ActivateKeyForUserEx5>";

        // Job 2 (activation) with enforced product properties: a property the key's own product properties (its
        // LicenseKeys "Properties", as GetProductProperties reads them) name passes, one they lack is refused with
        // "missing product properties". The written check read a "ProductProperties" column, which the key's row does
        // not hold, so every activation that enforced a property failed with "Column 'ProductProperties' does not belong".
        [Fact]
        public async Task EnforcedPropertiesAreReadFromTheKey()
        {
            int productId = SoapSelectorTests.PrepareServer();
            QlmWebService.Global.RefreshProducts = true;
            using var licence = ServerHost.KeepLicence(true);
            string key = null;
            try
            {
                using var factory = ServerHost.Create("encryptArgs", "false");
                using var client = factory.CreateClient();
                ZallaTra.ZallaTraFactory.Initialize("odbc");
                key = SoapSelectorTests.KeyOf(await SoapSelectorTests.Post(client, SoapSelectorTests.IssueKey(productId)));
                ServerDb.Scalar("UPDATE LicenseKeys SET Properties=@p WHERE ActivationKey=@k",
                    ("@p", "<productProperties><propertyGroup name=\"Edition\"><property name=\"Seats\" type=\"int\" value=\"5\" /></propertyGroup></productProperties>"), ("@k", key));

                string refused = await SoapSelectorTests.Post(client, ActivateEx5(key, productId, "Modules"));
                Assert.Contains("missing product properties", refused);
                string passed = await SoapSelectorTests.Post(client, ActivateEx5(key, productId, "Seats"));
                Assert.DoesNotContain("missing product properties", passed);
                Assert.DoesNotContain("does not belong", passed);
                Assert.DoesNotContain("<error", passed);

                // A key whose own set is empty has its product's (as GetProductProperties answers): one it names passes.
                ServerDb.Scalar("UPDATE LicenseKeys SET Properties='' WHERE ActivationKey=@k", ("@k", key));
                ServerDb.Scalar("UPDATE Products SET ProductProperties=@p WHERE ID=@id",
                    ("@p", "<productProperties><propertyGroup name=\"Edition\"><property name=\"Modules\" type=\"int\" value=\"2\" /><property name=\"Qty\" type=\"int\" value=\"1\" /></propertyGroup></productProperties>"), ("@id", productId));
                Assert.DoesNotContain("missing product properties", await SoapSelectorTests.Post(client, ActivateEx5(key, productId, "Modules")));
                // The names are a semicolon-separated list, as the library's enforceProductProperties documents ("Edition;Qty").
                Assert.DoesNotContain("missing product properties", await SoapSelectorTests.Post(client, ActivateEx5(key, productId, "Modules;Qty")));
            }
            finally
            {
                if (key != null) ServerDb.Scalar("DELETE FROM LicenseKeys WHERE ActivationKey=@k", ("@k", key));
                if (key != null) ServerDb.Scalar("DELETE FROM ActivationLog WHERE ActivationKey=@k", ("@k", key));
                SoapSelectorTests.RemoveProduct(productId);
                QlmWebService.Global.RefreshProducts = true;
            }
        }

        // Job 4: a key with no properties of its own gets its product's (GetProductProperties looks the product up by the
        // key's product and version, which the written select did not give: the server failed before it found them).
        [Fact]
        public void KeyWithoutPropertiesGetsItsProductsProperties()
        {
            ServerDb.LoadSchema(odbc: true);
            using var licence = ServerHost.KeepLicence(true);
            using var factory = ServerHost.Listening(0, "encryptArgs", "false");
            ZallaTra.ZallaTraFactory.Initialize("odbc");
            int product = RestRoutesTests.NewProduct();
            ServerDb.Scalar("UPDATE Products SET ProductProperties=@p WHERE ID=@id", ("@p", "<productProperties><propertyGroup name=\"Edition\" /></productProperties>"), ("@id", product));
            string url = factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi";
            using var client = new HttpClient();
            string key = XDocument.Parse(client.PostAsync(url + "/IssueActivationKey", new StringContent(RestRoutesTests.IssueJson(product), Encoding.UTF8, "application/json"))
                .Result.Content.ReadAsStringAsync().Result).Root.Value.Trim();
            var license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;

            string properties = license.GetProductProperties(url, key, out string response);

            // (the signing step after it selects a node under a hidden path: the reply also holds that error)
            Assert.Contains("propertyGroup name=\"Edition\"", properties);
        }
    }
}
