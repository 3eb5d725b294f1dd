// Written for part 002: admin data sync, the products download as the product manager reads it
// from the licence server started on this machine. QlmProductMgr.DownloadProduct's own licence object encrypts the request
// with the library's hidden secret (QlmWebServiceUtils.BuildEncryptedArgs: "Padding is invalid") before any call, so the
// test takes DownloadProduct's steps with the library's argument encryption off: QlmLicense.DownloadProducts (REST),
// ParseResults, QlmProductMgr.LoadFromDataSet.
using System;
using System.Data;
using System.IO;
using QlmLicenseLib;
using QlmServerUtils;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class ProductsDownloadTests
    {
        // A stored product reaches the product manager with its id, version, name and encryption key (the server handed out
        // the table's own columns ID, ProductName, Key, and the load stopped at the missing Name).
        [Fact]
        public void ProductManagerLoadsTheDownloadedProduct()
        {
            ServerDb.LoadSchema(odbc: true);
            int id = 600000 + Random.Shared.Next(90000);
            string key = "{" + Guid.NewGuid() + "}";
            SoapSelectorTests.RemoveProduct(id);
            ServerDb.Scalar("INSERT INTO Products (ID, ProductName, Major, Minor, `Key`, GUID) VALUES (@id, @name, '3', '1', @key, @guid)",
                ("@id", id), ("@name", "Download " + id), ("@key", key), ("@guid", Guid.NewGuid().ToString()));
            using var licence = ServerHost.KeepLicence(true);
            try
            {
                using var factory = ServerHost.Listening(0, "encryptArgs", "false");
                string url = factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi";
                var license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
                license.WebServiceUtils.EncryptArgs = false;
                DateTime updated = DateTime.MinValue;
                string dataSet = string.Empty;
                license.DownloadProducts(url, ref updated, ref dataSet, out string results);
                ILicenseInfo info = new LicenseInfo();
                string message = string.Empty;
                Assert.True(license.ParseResults(results, ref info, ref message), results);

                // The shared table holds other tests' products too, whose names and versions may repeat (the manager's list
                // takes each once): only this test's row of the downloaded data set is loaded.
                var downloaded = new DataSet();
                downloaded.ReadXml(new StringReader(dataSet));
                foreach (DataRow other in downloaded.Tables[0].Select("ProductID <> " + id)) other.Delete();
                var mine = new StringWriter();
                downloaded.WriteXml(mine, XmlWriteMode.WriteSchema);
                var products = new QlmProductMgr();
                products.LoadFromDataSet(mine.ToString());
                QlmProduct product = products.FindProduct(id, 3, 1);
                Assert.NotNull(product);
                Assert.Equal("Download " + id, product.Name);
                Assert.Equal(key, product.EncryptionKey);
            }
            finally
            {
                SoapSelectorTests.RemoveProduct(id);
            }
        }
    }
}
