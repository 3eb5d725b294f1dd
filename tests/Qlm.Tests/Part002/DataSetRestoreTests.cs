// Written for part 002: job 9, a table's rows restored from a backup data set (UpdateDataSetEx,
// as the library's UpdateDataSet and the agent's restore send it) through the written adapters, against the licence server
// started on this machine. Appended (append true), so the test leaves the other rows of the shared tables as they are.
using System;
using System.Data;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using IsUtils;
using Microsoft.AspNetCore.Mvc.Testing;
using QlmLicenseLib;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class DataSetRestoreTests
    {
        // The rows of a backup (the table as SELECT * hands it, named Table), gzipped, sent through the library's own call.
        private static string Restore(string table, DataTable rows, WebApplicationFactory<Program> server = null)
        {
            ServerDb.LoadSchema(odbc: true);
            using var own = server == null ? ServerHost.Listening(0, "encryptArgs", "false") : null;
            var factory = server ?? own;
            var license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;
            return license.UpdateDataSetEx(factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi", table,
                Compressed(rows), true);
        }

        private static byte[] Compressed(DataTable rows)
        {
            var form = new StringWriter(); // rows sent before and edited since: the DataSet serialized, with each row's state and before image
            if (rows.DataSet != null) { new System.Xml.Serialization.XmlSerializer(typeof(DataSet)).Serialize(form, rows.DataSet); return IsMiscPT.CompressData(form.ToString()); }
            var backup = new DataSet();
            backup.Tables.Add(rows);
            var xml = new StringWriter();
            backup.WriteXml(xml, XmlWriteMode.WriteSchema);
            return IsMiscPT.CompressData(xml.ToString());
        }

        // The LicenseKeys (also LicenseKeysHistory, Affiliates) adapter sends each row through the same ODBC parameters, which
        // kept the type of their first value: a key without GenericLicense before one with it failed (Boolean to Char[]).
        [Fact]
        public void RestoredKeysAreEachStored()
        {
            string key = "RST" + Guid.NewGuid().ToString("N").Substring(0, 10);
            var rows = new DataTable("Table");
            rows.Columns.Add("ActivationKey");
            rows.Columns.Add("GenericLicense", typeof(bool));
            rows.Rows.Add(key + "A", DBNull.Value);
            rows.Rows.Add(key + "B", true);
            try
            {
                string reply = Restore("LicenseKeys", rows);
                Assert.True(2L == Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM LicenseKeys WHERE ActivationKey LIKE @k", ("@k", key + "%"))), reply);
                // A restored customer is stored too (its adapter's Update is what writes it).
                var customers = new DataTable("Table");
                customers.Columns.Add("Email");
                customers.Rows.Add(key + "@restore.test");
                reply = Restore("Customers", customers);
                Assert.True(1L == Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM Customers WHERE Email=@e", ("@e", key + "@restore.test"))), reply);
                // One of a key's two computers deleted (ComputerProperties, AffiliateKeys): the other is kept (a row was
                // told by the key alone, so both went)
                foreach (string table in new[] { "ComputerProperties", "AffiliateKeys" })
                {
                    var computers = new DataTable("Table");
                    computers.Columns.Add(table == "AffiliateKeys" ? "AffiliateID" : "ActivationKey");
                    computers.Columns.Add("ComputerID");
                    computers.Rows.Add(key, "PC1");
                    computers.Rows.Add(key, "PC2");
                    Restore(table, computers);
                    computers.AcceptChanges();
                    computers.Rows[1].Delete();
                    reply = Restore(table, computers);
                    Assert.True("PC1".Equals(ServerDb.Scalar($"SELECT GROUP_CONCAT(ComputerID) FROM {table} WHERE {computers.Columns[0]}=@k", ("@k", key))), reply);
                }
                // One of an install's two history rows (as SELECT * hands them) deleted: the other is kept (both went)
                ServerDb.Scalar("INSERT INTO AnalyticsInstallsHistory (InstallID, ComputerID) VALUES (@k, 'PC1'), (@k, 'PC2')", ("@k", key));
                var history = new DataSet().Tables.Add("Table");
                var select = new MySqlConnector.MySqlDataAdapter("SELECT * FROM AnalyticsInstallsHistory WHERE InstallID=@k ORDER BY ComputerID", ServerDb.ConnectionString);
                select.SelectCommand.Parameters.AddWithValue("@k", key);
                select.Fill(history);
                history.Rows[1].Delete();
                reply = Restore("AnalyticsInstallsHistory", history);
                Assert.True("PC1".Equals(ServerDb.Scalar("SELECT GROUP_CONCAT(ComputerID) FROM AnalyticsInstallsHistory WHERE InstallID=@k", ("@k", key))), reply);
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM LicenseKeys WHERE ActivationKey LIKE @k", ("@k", key + "%"));
                ServerDb.Scalar("DELETE FROM Customers WHERE Email=@e", ("@e", key + "@restore.test"));
                ServerDb.Scalar("DELETE FROM ComputerProperties WHERE ActivationKey=@k", ("@k", key));
                ServerDb.Scalar("DELETE FROM AffiliateKeys WHERE AffiliateID=@k", ("@k", key));
                ServerDb.Scalar("DELETE FROM AnalyticsInstallsHistory WHERE InstallID=@k", ("@k", key));
            }
        }

        // A product restored while the server holds its products (Global.productMgr, loaded by a validation) is stored (the
        // Products insert named the column Key bare, a reserved word of MariaDB: every restored product failed with a syntax
        // error), and a key of it is validated: it was refused as LICENSE_INVALID_NO_MODEL, as the restore left that cache
        // standing (the product import drops it). Restored with no release date (stored NULL), its key is issued
        // and validated (GetEK read the NULL date through the typed getter: issue and validation failed).
        [Fact]
        public async Task KeyOfARestoredProductIsValidated()
        {
            ServerDb.LoadSchema(odbc: true);
            using var licence = ServerHost.KeepLicence(true);
            using var server = ServerHost.Listening(0, "encryptArgs", "false", "defaultQlmVersion", "6.0.00");
            using var client = server.CreateClient();
            ZallaTra.ZallaTraFactory.Initialize("odbc");
            int held = RestRoutesTests.NewProduct(), id;
            do id = 10 + Random.Shared.Next(90); while (id == held);
            SoapSelectorTests.RemoveProduct(id);
            new EvmeVia.ObvaRa(5).GenerateKeyPair(out string prk, out string puk);
            var rows = new DataTable("Table");
            foreach (string column in new[] { "ProductName", "Major", "Minor", "GUID", "Key", "PuK", "PrK" }) rows.Columns.Add(column);
            rows.Columns.Add("ID", typeof(int));
            rows.Columns.Add("ReleaseDate", typeof(DateTime));
            rows.Rows.Add("Restored " + id, "1", "0", Guid.NewGuid().ToString(), "{B6163D99-F46A-4580-BB42-BF276A507A14}", puk, prk, id, DBNull.Value);
            QlmWebService.Global.RefreshProducts = true;
            try
            {
                await Validate(client, await Issue(client, held), held);
                string reply = Restore("Products", rows, server);
                Assert.True("{B6163D99-F46A-4580-BB42-BF276A507A14}".Equals(ServerDb.Scalar("SELECT `Key` FROM Products WHERE ID=@id", ("@id", id))), reply);
                // The products' load that follows fails (the database out of reach); once back, they are read again
                QlmRestService.QlmLicenseServiceRest.GetProductMgr(new QlmServerHelper.QlmContext("Driver={MariaDB Unicode};Server=127.0.0.1;Port=1"));

                string validated = await Validate(client, await Issue(client, id), id);
                Assert.True(validated.Contains("<productID>" + id + "</productID>"), validated);

                // The restored version edited beside a second version of the product: the edit is written to that
                // version only (the update named Key bare, a syntax error, and told the row by its ID alone, shared by the versions)
                ServerDb.Scalar("INSERT INTO Products (ID, ProductName, Major, Minor) VALUES (@id, 'Second', '2', '0')", ("@id", id));
                rows.AcceptChanges();
                rows.Rows[0]["ProductName"] = "Edited";
                reply = Restore("Products", rows, server);
                Assert.True("1:Edited,2:Second".Equals(ServerDb.Scalar("SELECT GROUP_CONCAT(Major, ':', ProductName ORDER BY Major) FROM Products WHERE ID=@id", ("@id", id))), reply);
                // A key with no maintenance plan is refused that version, which has no release date (GetEK
                // left DateTime.MinValue, which the validation also gives a missing plan: the plan was taken as running past it)
                ServerDb.Scalar("UPDATE Products SET `Key`=@k, PuK=@u, PrK=@r WHERE ID=@id",
                    ("@k", "{B6163D99-F46A-4580-BB42-BF276A507A14}"), ("@u", puk), ("@r", prk), ("@id", id));
                Assert.Contains("<errorCode>211</errorCode>", await Validate(client, await Issue(client, id), id, 2));
                // so for a client of Umm al-Qura (ar-SA) (the refusal's log line wrote the 1753 dates in it and threw)
                client.DefaultRequestHeaders.Add("X-QLM-Culture", "ar-SA");
                Assert.Contains("<errorCode>211</errorCode>", await Validate(client, await Issue(client, id), id, 2));
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM LicenseKeys WHERE ProductID IN (@a, @b)", ("@a", held), ("@b", id));
                ServerDb.Scalar("DELETE FROM Products WHERE ID IN (@a, @b)", ("@a", held), ("@b", id));
                QlmWebService.Global.RefreshProducts = true;
            }
        }

        // A restored DbInfo row's logging level is the one the server logs by: the restore left the cached level standing (as
        // UpdateLoggingLevel, its twin, drops it), so an information event went unstored until a restart.
        [Fact]
        public async Task RestoredLoggingLevelIsUsed()
        {
            ServerDb.LoadSchema(odbc: true);
            using var licence = ServerHost.KeepLicence(true);
            using var server = ServerHost.Listening(0, "encryptArgs", "false");
            string url = server.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi";
            var license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;
            string category = "RestoredLevel" + Random.Shared.Next(1000000);
            object old = ServerDb.Scalar("SELECT LoggingLevel FROM DbInfo WHERE ID = 0");
            var rows = new DataTable("Table");
            rows.Columns.Add("ID", typeof(int));
            rows.Columns.Add("LoggingLevel", typeof(int));
            string[] kept = { "DbVersion", "ProductVersion", "LicenseKey", "PortalLicenseKey", "PortalLicenseKeys", "DbVersionHistory", "LastDbUpdate",
                "LastProductUpdate", "LastAffiliatesUpdate", "LastCustomersUpdate", "LastOrganizationsUpdate", "LastEmailTemplatesUpdate", "LastSearchesUpdate" };
            foreach (string column in kept) rows.Columns.Add(column, column.StartsWith("Last") ? typeof(DateTime) : typeof(string));
            rows.Rows.Add(0, 15);
            foreach (string column in kept) rows.Rows[0][column] = ServerDb.Scalar("SELECT " + column + " FROM DbInfo WHERE ID = 0") ?? DBNull.Value;
            try
            {
                ServerDb.Scalar("UPDATE DbInfo SET LoggingLevel = 1 WHERE ID = 0");
                QlmWebService.Global.RefreshLoggingLevel = true;
                QlmServerUtils.QlmDbUtils.loggingLevel = 3; // the database helpers' own copy of the level, as at the start
                license.LogEvent(url, "client", 4243, QlmEventType.Error, category, "at level 1");
                string reply = license.UpdateDataSetEx(url, "DbInfo", Compressed(rows), false);
                Assert.True(15 == Convert.ToInt32(ServerDb.Scalar("SELECT LoggingLevel FROM DbInfo")), reply);
                license.LogEvent(url, "client", 4244, QlmEventType.Information, category, "at level 15");
                Assert.Equal(1L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM EventLog WHERE Category = @c AND EventID = 4244", ("@c", category))));
                // so do the database helpers (their copy kept 3 until one of a few jobs set it): the products an
                // activation loads log their verbose event (40).
                QlmWebService.Global.RefreshProducts = true;
                long loads = Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM EventLog WHERE EventID = 40 AND Type = 8"));

                // A restored server property is in effect at once: the blocked computer IDs (hidden names, as in
                // SetServerPropertyTests), read from the cached properties, refuse the computer the restored row names.
                var properties = new DataTable("Table");
                foreach (string column in new[] { "Category", "PropertyName", "PropertyValue", "PropertyType" }) properties.Columns.Add(column);
                properties.Rows.Add("69066", "79729", "PC-RESTORED", "string");
                string activate = "{\"eActivationKey\":\"X\",\"pcid\":\"PC-RESTORED\",\"computerName\":\"box\"}";
                using var client = server.CreateClient();
                ServerDb.SetProperty("tests", "restoredProperties", "true"); // a cache that is not empty (an empty one is read again)
                await client.PostAsync("/api/v1/QlmApi/ActivateKeyEx", new StringContent(activate, Encoding.UTF8, "application/json"));
                Assert.True(Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM EventLog WHERE EventID = 40 AND Type = 8")) > loads);
                reply = license.UpdateDataSetEx(url, "ServerProperties", Compressed(properties), true);
                string refused = await (await client.PostAsync("/api/v1/QlmApi/ActivateKeyEx", new StringContent(activate, Encoding.UTF8, "application/json")))
                    .Content.ReadAsStringAsync();
                Assert.True(refused.Contains("<errorCode>9</errorCode>"), reply + refused);
            }
            finally
            {
                ServerDb.Scalar("UPDATE DbInfo SET ID = 0, LoggingLevel = @l", ("@l", old)); // the restore's insert numbers the row anew
                QlmWebService.Global.RefreshLoggingLevel = true;
                ServerDb.Scalar("DELETE FROM ServerProperties WHERE CONCAT(Category, '/', PropertyName) IN ('69066/79729', 'tests/restoredProperties')");
                QlmWebService.Global.RefreshServerProperties = true;
            }
        }

        private static async Task<string> Issue(HttpClient client, int product) => XDocument.Parse(await (await client.PostAsync("/api/v1/QlmApi/IssueActivationKey",
            new StringContent(RestRoutesTests.IssueJson(product), Encoding.UTF8, "application/json"))).Content.ReadAsStringAsync()).Root.Value.Trim();

        private static async Task<string> Validate(HttpClient client, string key, int product, int major = 1) => await (await client.PostAsync("/api/v1/QlmApi/ValidateLicenseKeyEx",
            new StringContent("{\"activationKey\":\"" + key + "\",\"computerID\":\"PC1\",\"qlmVersion\":\"6.0.00\",\"productID\":" + product +
                ",\"majorVersion\":" + major + ",\"minorVersion\":0}", Encoding.UTF8, "application/json"))).Content.ReadAsStringAsync();
    }
}
