// Written for part 002: jobs under the names the first commit's plain code reads or writes (not
// each value's own name or a guess, as the written holders gave): the
// products upload (a products file in the form the server's own QlmProductMgr.Save writes it: its unique id and modified date
// land in the product row) and the portal CAL release's switch (the server property RegisterLicense, which the
// sibling portal operations read under the same setting), and the database check's reply (its root, read by the
// admin client's ParseResults) and the products download's (read by QlmProductMgr.DownloadProduct's ParseResults).
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using QlmServerUtils;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class AdminSyncNamesTests
    {
        // Admin data sync: a products file as QlmProductMgr.Save writes it, uploaded without overwrite (REST UploadProductsEx2),
        // gives the product row the file's unique id and modified date (the server read them as GUID and Modified).
        [Fact]
        public async Task UploadedProductsFileKeepsItsUniqueId()
        {
            ServerDb.LoadSchema(odbc: true);
            int productId = 80000 + new Random().Next(10000);
            string uniqueId = Guid.NewGuid().ToString();
            var modified = new DateTime(2030, 1, 2, 3, 4, 5);
            // The products file in the form QlmProductMgr.Save writes it (its attribute names and date format).
            string xml = $"<{QlmProductMgr.XML_PRODUCTS} Version=\"2.0\"><MASTERRECORD><{QlmProductMgr.XML_PRODUCT} {QlmProductMgr.XML_ATT_NAME}=\"Hold2 {productId}\" " +
                $"{QlmProductMgr.XML_ATT_ID}=\"{productId}\" {QlmProductMgr.XML_ATT_MAJOR}=\"1\" {QlmProductMgr.XML_ATT_MINOR}=\"0\" {QlmProductMgr.XML_ATT_GUID}=\"{Guid.NewGuid()}\" " +
                $"{QlmProductMgr.XML_ATT_UNIQUE_ID}=\"{uniqueId}\" {QlmProductMgr.XML_ATT_MODIFIEDDATE}=\"{modified.ToString(QlmServerUtils.Constants.SQL_DATEVALUEFMT)}\" " +
                $"{QlmProductMgr.XML_ATT_STATUS}=\"Valid\" /></MASTERRECORD></{QlmProductMgr.XML_PRODUCTS}>";
            SoapSelectorTests.RemoveProduct(productId);
            // The upload stamps the DbInfo row (LastProductUpdate, ProductVersion): its own values are given back after.
            bool added = Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM DbInfo")) == 0;
            object keptDate = added ? null : ServerDb.Scalar("SELECT LastProductUpdate FROM DbInfo ORDER BY ID LIMIT 1");
            object keptVersion = added ? null : ServerDb.Scalar("SELECT ProductVersion FROM DbInfo ORDER BY ID LIMIT 1");
            object keptLevel = ServerDb.Scalar("SELECT LoggingLevel FROM DbInfo WHERE ID = 0");
            using var licence = ServerHost.KeepLicence(true);
            try
            {
                string body = "{\"eVersion\":\"\",\"productsXml\":" + System.Text.Json.JsonSerializer.Serialize(xml) +
                    ",\"updatedUtcDate\":\"2030-01-03T00:00:00\",\"overwrite\":false}";
                using var factory = ServerHost.Create("encryptArgs", "false");
                using var client = factory.CreateClient();
                ServerDb.Scalar("UPDATE DbInfo SET LoggingLevel = 36 WHERE ID = 0");
                QlmWebService.Global.RefreshLoggingLevel = true;
                var response = await client.PostAsync("/api/v1/QlmApi/UploadProductsEx2", new StringContent(body, Encoding.UTF8, "application/json"));
                string reply = await response.Content.ReadAsStringAsync();
                QlmWebService.Global.RefreshProducts = true;
                Assert.True(uniqueId == Convert.ToString(ServerDb.Scalar("SELECT UniqueID FROM Products WHERE ID = @p", ("@p", productId))), reply);
                Assert.Equal(modified, Convert.ToDateTime(ServerDb.Scalar("SELECT ModifiedDate FROM Products WHERE ID = @p", ("@p", productId))));
                // Its log lines name the upload's date, overwrite switch and XML as such, not as a product and its version
                // ("Product info of product 01/03/2030 00:00:00 vFalse.<PRODUCTS..."), and the product's version as such
                Assert.NotNull(ServerDb.Scalar("SELECT ID FROM EventLog WHERE EventID = 570 AND Details LIKE @d", ("@d", $"Product info updated %, overwrite False: <PRODUCTS% ID=\"{productId}\"%")));
                Assert.NotNull(ServerDb.Scalar("SELECT ID FROM EventLog WHERE EventID = 1120 AND Details = @d", ("@d", $"Inserting product {productId} Hold2 {productId} v1.0")));
            }
            finally
            {
                ServerDb.Scalar("UPDATE DbInfo SET LoggingLevel = @l WHERE ID = 0", ("@l", keptLevel ?? DBNull.Value));
                QlmWebService.Global.RefreshLoggingLevel = true;
                SoapSelectorTests.RemoveProduct(productId);
                QlmWebService.Global.RefreshProducts = true;
                if (added) ServerDb.Scalar("DELETE FROM DbInfo");
                else ServerDb.Scalar("UPDATE DbInfo SET LastProductUpdate = @d, ProductVersion = @v", ("@d", keptDate ?? DBNull.Value), ("@v", keptVersion ?? DBNull.Value));
            }
        }

        // The database check of the management tools (REST ValidateDbConnection), read as the admin client reads it
        // (LicenseAdminClient.ValidateDbConnection: ParseResults): its message comes through (under the root "result" the
        // library read nothing and reported success with no message).
        [Fact]
        public async Task DbConnectionCheckIsReadByTheAdminClient()
        {
            ServerDb.LoadSchema(odbc: true);
            using var factory = ServerHost.Create("encryptArgs", "false");
            using var client = factory.CreateClient();
            var response = await client.PostAsync("/api/v1/QlmApi/ValidateDbConnection", new StringContent("{}", Encoding.UTF8, "application/json"));
            string reply = await response.Content.ReadAsStringAsync();

            QlmLicenseLib.ILicenseInfo info = new QlmLicenseLib.LicenseInfo();
            string message = string.Empty;
            Assert.True(new QlmLicenseLib.QlmLicense().ParseResults(reply, ref info, ref message), reply);
            Assert.False(string.IsNullOrEmpty(message), reply);

            // A database it cannot open (a wrong password) is an error (the unopened connection was answered as good).
            using var wrongPassword = ServerHost.Create("encryptArgs", "false", "QlmWebServiceSettings:ConnectionString", ServerDb.OdbcConnectionString.Replace("Password=", "Password=wrong"));
            response = await wrongPassword.CreateClient().PostAsync("/api/v1/QlmApi/ValidateDbConnection", new StringContent("{}", Encoding.UTF8, "application/json"));
            reply = await response.Content.ReadAsStringAsync();
            Assert.False(new QlmLicenseLib.QlmLicense().ParseResults(reply, ref info, ref message), reply);
        }

        // The products download (REST DownloadProducts) behind the server's licence check, read as QlmProductMgr.DownloadProduct
        // reads it (ParseResults on the result): the refusal is read as one (under the root "QlmResult" it read as success),
        // also from a server under a culture of another calendar (ar-SA, Umm al-Qura, as the client's X-QLM-Culture sets it):
        // the reply's LastProductUpdate (MinValue) was written in that calendar, which cannot hold it (HTTP 500); the library
        // reads the date invariant, as the controller's WrapDateTimeResponse writes it.
        [Fact]
        public async Task ProductsDownloadRefusalIsReadByTheProductManager()
        {
            await ProductsDownloadRefusal("ar-SA");
        }

        private async Task ProductsDownloadRefusal(string culture)
        {
            ServerDb.LoadSchema(odbc: true);
            using var licence = ServerHost.KeepLicence(false);
            using var factory = ServerHost.Create("encryptArgs", "false");
            using var client = factory.CreateClient();
            if (culture != null) client.DefaultRequestHeaders.Add("X-QLM-Culture", culture);
            var response = await client.PostAsync("/api/v1/QlmApi/DownloadProducts", new StringContent("{\"eRequest\":\"DownloadProducts\"}", Encoding.UTF8, "application/json"));
            string reply = await response.Content.ReadAsStringAsync();
            var doc = new System.Xml.XmlDocument();
            doc.LoadXml(reply);

            QlmLicenseLib.ILicenseInfo info = new QlmLicenseLib.LicenseInfo();
            string message = string.Empty;
            Assert.False(new QlmLicenseLib.QlmLicense().ParseResults(doc.DocumentElement.LastChild.OuterXml, ref info, ref message), reply);
            Assert.False(string.IsNullOrEmpty(message), reply);
        }

        // Portal CALs: with the server property RegisterLicense off, a CAL release is refused (License_ServerProxyNotEnabled)
        // as the portal licence release and CAL activation are (the release read a property "enableRegisterLicense").
        [Fact]
        public async Task CalReleaseFollowsTheRegisterLicenseProperty()
        {
            ServerDb.LoadSchema(odbc: true);
            ServerDb.SetProperty("hold2", "RegisterLicense", "false");
            using var licence = ServerHost.KeepLicence(true);
            try
            {
                using var factory = ServerHost.Create("encryptArgs", "false");
                using var client = factory.CreateClient();
                var response = await client.PostAsync("/api/v1/QlmApi/ReleasePortalCAL", new StringContent("{\"ePortalLicenseKey\":\"\"}", Encoding.UTF8, "application/json"));
                string reply = await response.Content.ReadAsStringAsync();
                Assert.Contains(((int)QlmLicenseLib.EServerErrorCode.License_ServerProxyNotEnabled).ToString(), reply);
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM ServerProperties WHERE Category = 'hold2' AND PropertyName = 'RegisterLicense'");
            }
        }
    }
}
