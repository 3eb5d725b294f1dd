// Written for part 002: replies and rows under the names the first commit's readers read (not each
// value's own name, as the written holders gave): the licence file of a key
// (ValidateLicenseKey's licence fields, read by the library's LicenseInfo.LoadLicenseXml) and the server info (the
// DbInfo row's columns, as the first commit's model QlmDbContext.Models.DbInfo names them), and the authorization-code reply
// (its root, read by the library's ParseResults as the activation wizard's QlmAuthenticationFrm reads it), and the upload
// of the licence history table (UpdateDataSetEx under the name the backup job of part 015 restores it).
using System;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using QlmLicenseLib;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class WrittenHolderNamesTests
    {
        private const string Ns = "http://www.licensing-vendor.example/qlmweb";

        // The licence file of a key with an expiry date (REST GetLicenseFile) read by the library: its expiry date and
        // duration come through (the server wrote them as ExpiryDateInt, EvaluationDaysInt..., in a format of its own name),
        // also from a server under a culture with a minus sign of its own (fi-FI, U+2212; the client's X-QLM-Culture sets
        // it): the licence info view's LicenseModel (-1) was typed as text, filled in that culture, and the library's
        // Enum.Parse threw, ending LoadLicenseXml before the expiry date. The file's status (ELicenseStatus, here 516) is not
        // read as Error (the library's LicenseStatus flags took values of their own: 2, 4 = permanent, demo).
        [Fact]
        public async Task LicenceFileCarriesTheKeysExpiryDate()
        {
            await LicenceFileExpiry("fi-FI");
        }

        private async Task LicenceFileExpiry(string culture)
        {
            int productId = SoapSelectorTests.PrepareServer();
            QlmWebService.Global.RefreshProducts = true;
            using var licence = ServerHost.KeepLicence(true);
            try
            {
                using var factory = ServerHost.Create("encryptArgs", "false");
                using var client = factory.CreateClient();
                if (culture != null) client.DefaultRequestHeaders.Add("X-QLM-Culture", culture);
                string key = SoapSelectorTests.KeyOf(await SoapSelectorTests.Post(client,
                    $"<IssueActivationKey xmlns=\"{Ns}\"><eEmail>buyer@example.test</eEmail><productId>{productId}</productId><majorVersion>1</majorVersion>" +
                    "<minorVersion>0</minorVersion><quantity>1</quantity><maintenance>false</maintenance><generic>true</generic>" +
                    "<multipleActivationsKey>false</multipleActivationsKey><qlmVersion>6.0.00</qlmVersion><features><int>0</int></features>" +
                    "<userData1 /><affiliateID /><expiryDate>2131-03-04T00:00:00</expiryDate><expiryDuration>-1</expiryDuration></IssueActivationKey>"));

                // A row without a subscription date: the expiry the licence file gives is the key's own.
                ServerDb.Scalar("UPDATE LicenseKeys SET SubscriptionExpiryDate = NULL WHERE ActivationKey = @k", ("@k", key));

                string body = $"{{\"activationKey\":\"{key}\",\"computerID\":\"PC-HOLD-1\",\"productID\":{productId},\"majorVersion\":1,\"minorVersion\":0}}";
                var response = await client.PostAsync("/api/v1/QlmApi/GetLicenseFile", new StringContent(body, Encoding.UTF8, "application/json"));
                string xml = await response.Content.ReadAsStringAsync();

                var info = new LicenseInfo();
                info.LoadLicenseXml(xml, "PC-HOLD-1");
                Assert.Equal(new DateTime(2131, 3, 4), info.ExpiryDate.Date);
                Assert.Equal(ReturnStatus.Success, info.Status);
                // Read for another computer, the trial's file is refused (LicenseStatus.OK was 0: every status held it).
                info.LoadLicenseXml(xml, "PC-OTHER");
                Assert.Equal(ReturnStatus.Error, info.Status);

                // Signed with the product's mobile key, the file kept its customer's company: "Smith & Sons" was signed as "Smith  Sons".
                using var rsa = System.Security.Cryptography.RSA.Create(1024);
                ServerDb.Scalar("UPDATE Products SET MPrK = @m WHERE ID = @id", ("@id", productId),
                    ("@m", IsUtils.IsCrypt.Encrypt(rsa.ToXmlString(true), QlmLicenseLib.mf.phl(QlmLicenseLib.mf.phk()))));
                ServerDb.Scalar("INSERT INTO Customers (FullName, Email, Company, CustomerID) VALUES ('Jo', 'jo@example.test', 'Smith & Sons', @p + 915000000)", ("@p", productId));
                ServerDb.Scalar("UPDATE LicenseKeys SET UserID = @p + 915000000, NumLicenses = 3 WHERE ActivationKey = @k", ("@p", productId), ("@k", key));
                QlmWebService.Global.RefreshProducts = true;
                response = await client.PostAsync("/api/v1/QlmApi/GetLicenseFile", new StringContent(body.Replace("}", ",\"sign\":true}"), Encoding.UTF8, "application/json"));
                xml = await response.Content.ReadAsStringAsync();
                Assert.Contains("<SignatureValue>", xml);
                info.LoadLicenseXml(xml, "PC-HOLD-1");
                Assert.Equal("Smith & Sons", info.Company);
                // The library's check of that file read its key and seats under names no server writes
                // (activationKey, numActivationsAllowed): "The activation key .. does not match the key  of the license file".
                var product = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false) { RsaPublicKey = rsa.ToXmlString(false), ValidateOnServer = false };
                product.ValidateLicenseFileContent(string.Empty, xml, key, "PC-HOLD-1", ELicenseBinding.UserDefined, out ILicenseInfo checkedFile);
                Assert.Equal((key, 3), (checkedFile.ActivationKey, checkedFile.NumLicenses));
                // so with the server's writeBOM set (one mark, not SignXml's and the new result's: two, read as Error).
                using (var bom = ServerHost.Create("encryptArgs", "false", "writeBOM", "true"))
                    response = await bom.CreateClient().PostAsync("/api/v1/QlmApi/GetLicenseFile", new StringContent(body.Replace("}", ",\"sign\":true}"), Encoding.UTF8, "application/json"));
                (info = new LicenseInfo()).LoadLicenseXml(await response.Content.ReadAsStringAsync(), "PC-HOLD-1");
                Assert.Equal("Smith & Sons", info.Company);
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM Customers WHERE CustomerID = @p + 915000000", ("@p", productId));
                ServerDb.Scalar("DELETE FROM LicenseKeys WHERE ProductID = @p", ("@p", productId));
                SoapSelectorTests.RemoveProduct(productId);
                QlmWebService.Global.RefreshProducts = true;
            }
        }

        // The server info (REST GetServerInfoEx3, which the management tools read to decide whether to download products)
        // gives the DbInfo row's last product update (it read columns DateLastProductUpdate..., which the row does not
        // hold: the date stayed empty and the licence keys after it were skipped).
        [Fact]
        public async Task ServerInfoGivesTheLastProductUpdate()
        {
            ServerDb.LoadSchema(odbc: true);
            var update = new DateTime(2030, 5, 6, 7, 8, 9);
            // The DbInfo rows (none in a new database) keep their own dates: an added row is removed, a kept row given back.
            bool added = Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM DbInfo")) == 0;
            object kept = added ? null : ServerDb.Scalar("SELECT LastProductUpdate FROM DbInfo ORDER BY ID LIMIT 1");
            object keptAffiliates = added ? null : ServerDb.Scalar("SELECT LastAffiliatesUpdate FROM DbInfo ORDER BY ID LIMIT 1");
            if (added) ServerDb.Scalar("INSERT INTO DbInfo (DbVersion, LastProductUpdate, LastAffiliatesUpdate) VALUES ('1.0', @d, @d)", ("@d", update));
            else ServerDb.Scalar("UPDATE DbInfo SET LastProductUpdate = @d, LastAffiliatesUpdate = @d", ("@d", update));
            try
            {
                using var factory = ServerHost.Create("encryptArgs", "false");
                using var client = factory.CreateClient();
                var response = await client.PostAsync("/api/v1/QlmApi/GetServerInfoEx3", new StringContent("{\"eClientLicenseKey\":\"\"}", Encoding.UTF8, "application/json"));
                var doc = new XmlDocument();
                doc.LoadXml(await response.Content.ReadAsStringAsync());
                Assert.Equal("2030-05-06 07:08:09", doc.SelectSingleNode("/QlmResponse/DateLastProductUpdate")?.InnerText);
                // A client of another calendar (ar-SA, Umm al-Qura) reads both dates in its own culture, as the
                // library's readers do (the last affiliates update was written invariant: lost)
                client.DefaultRequestHeaders.Add("X-QLM-Culture", "ar-SA");
                response = await client.PostAsync("/api/v1/QlmApi/GetServerInfoEx3", new StringContent("{\"eClientLicenseKey\":\"\"}", Encoding.UTF8, "application/json"));
                var culture = System.Globalization.CultureInfo.CurrentCulture;
                System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("ar-SA");
                QlmLicenseWebServiceExtensions.ParseServerInfoExResponse(await response.Content.ReadAsStringAsync(), out _, out _, out _, out DateTime affiliates);
                System.Globalization.CultureInfo.CurrentCulture = culture;
                Assert.Equal(update, affiliates);
                // The next client, which names no culture, is answered invariant (that culture stood as the
                // whole server's: 1452-01-04)
                client.DefaultRequestHeaders.Remove("X-QLM-Culture");
                response = await client.PostAsync("/api/v1/QlmApi/GetServerInfoEx3", new StringContent("{\"eClientLicenseKey\":\"\"}", Encoding.UTF8, "application/json"));
                doc.LoadXml(await response.Content.ReadAsStringAsync());
                Assert.Equal("2030-05-06 07:08:09", doc.SelectSingleNode("/QlmResponse/DateLastProductUpdate")?.InnerText);
            }
            finally
            {
                if (added) ServerDb.Scalar("DELETE FROM DbInfo WHERE LastProductUpdate = @d", ("@d", update));
                else ServerDb.Scalar("UPDATE DbInfo SET LastProductUpdate = @k, LastAffiliatesUpdate = @a", ("@k", kept ?? DBNull.Value), ("@a", keptAffiliates ?? DBNull.Value));
            }
        }

        // Two-step activation, step 1 (REST RequestAuthorizationCodeForActivation) for an e-mail that holds no licence: the
        // library's ParseResults, as the wizard's QlmAuthenticationFrm calls it, reads the server's refusal (under the root
        // GENERATE_AUTHCODE it read nothing and reported success with no code).
        [Fact]
        public async Task AuthorizationCodeRefusalIsReadByTheLibrary()
        {
            ServerDb.LoadSchema(odbc: true);
            using var licence = ServerHost.KeepLicence(true);
            using var factory = ServerHost.Create("encryptArgs", "false");
            using var client = factory.CreateClient();
            string body = $"{{\"eEmail\":\"nobody-{Guid.NewGuid():N}@example.test\",\"mobile\":\"\",\"pcid\":\"PC-HOLD-2\",\"productID\":1,\"majorVersion\":1,\"minorVersion\":0}}";
            var response = await client.PostAsync("/api/v1/QlmApi/RequestAuthorizationCodeForActivation", new StringContent(body, Encoding.UTF8, "application/json"));
            string reply = await response.Content.ReadAsStringAsync();

            ILicenseInfo info = new LicenseInfo();
            string message = string.Empty;
            Assert.False(new QlmLicense().ParseResults(reply, ref info, ref message), reply);
            Assert.False(string.IsNullOrEmpty(message), reply);
        }

        // Data sync: a LicenseKeysHistory data set uploaded (REST UpdateDataSetEx, appended, under the table name the
        // backup job restores it) lands in the table (the server compared the name with "ComputerStatusTableName").
        [Fact]
        public async Task LicenceHistoryUploadLandsInItsTable()
        {
            ServerDb.LoadSchema(odbc: true);
            string key = "HOLD" + Guid.NewGuid().ToString("N").Substring(0, 20).ToUpperInvariant();
            var ds = new DataSet("NewDataSet");
            DataTable table = ds.Tables.Add("LicenseKeysHistory");
            table.Columns.Add("ActivationKey");
            table.Columns.Add("ComputerID");
            table.Rows.Add(key, "PC-HOLD-3");
            var xml = new StringWriter();
            ds.WriteXml(xml, XmlWriteMode.WriteSchema);
            var packed = new MemoryStream();
            using (var gzip = new GZipStream(packed, CompressionMode.Compress, true))
                gzip.Write(Encoding.UTF8.GetBytes(xml.ToString()));
            try
            {
                using var factory = ServerHost.Create("encryptArgs", "false");
                using var client = factory.CreateClient();
                string body = $"{{\"eTable\":\"LicenseKeysHistory\",\"compressedDataSet\":\"{Convert.ToBase64String(packed.ToArray())}\",\"append\":true}}";
                var response = await client.PostAsync("/api/v1/QlmApi/UpdateDataSetEx", new StringContent(body, Encoding.UTF8, "application/json"));
                string reply = await response.Content.ReadAsStringAsync();
                Assert.True(Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM LicenseKeysHistory WHERE ActivationKey = @k AND ComputerID = 'PC-HOLD-3'", ("@k", key))) == 1, reply);
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM LicenseKeysHistory WHERE ActivationKey = @k", ("@k", key));
            }
        }
    }
}
