using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace Qlm.Tests.Server
{
    // The REST API of the licence server (part 002 QlmApiController, api/v1/QlmApi) through the host, on MariaDB.
    // Every job stands behind the server's check of its own licence: the tests that go past it set
    // Global.licenseValid (and the database engine) as a passed check leaves them. The host runs with the server
    // setting encryptArgs off, so the requests carry their arguments as plain text.
    [Collection("ZallaTraEngine")]
    public class RestRoutesTests
    {
        private const string Api = "/api/v1/QlmApi/";

        private static WebApplicationFactory<Program> Host() => ServerHost.Create("encryptArgs", "false", "defaultQlmVersion", "6.0.00",
            "enforceMaxTrialsWhenActivating", "true", "numberOfTrialLicensesAllowedPerClient", "1");

        private static async Task<string> Post(HttpClient client, string operation, string json)
        {
            var response = await client.PostAsync(Api + operation, new StringContent(json, Encoding.UTF8, "application/json"));
            Assert.Equal(200, (int)response.StatusCode);
            return await response.Content.ReadAsStringAsync();
        }

        /// <summary>Runs the body with the server's licence taken as valid (the state its passed check leaves).</summary>
        private static async Task BehindTheLicenceCheck(Func<HttpClient, Task> body)
        {
            ServerDb.LoadSchema();
            using var licence = ServerHost.KeepLicence(true);
            using var factory = Host();
            using var client = factory.CreateClient();
            // after the host's start, which selects another engine for its password policy
            ZallaTra.ZallaTraFactory.Initialize("odbc");
            await body(client);
        }

        /// <summary>A product version with its signing key pair (the V5 engine signs the keys it issues).</summary>
        internal static int NewProduct()
        {
            // Two digits: a licence key holds its product id in two digits (the key engine reads two).
            int id = 10 + Random.Shared.Next(90);
            ServerDb.Scalar("DELETE FROM Products WHERE ID=@id", ("@id", id));
            ServerDb.Scalar("DELETE FROM LicenseKeys WHERE ProductID=@id", ("@id", id));
            new EvmeVia.ObvaRa(5).GenerateKeyPair(out string prk, out string puk);
            ServerDb.Scalar("INSERT INTO Products (ID, ProductName, Major, Minor, GUID, `Key`, ReleaseDate, PuK, PrK) " +
                "VALUES (@id, @name, '1', '0', @guid, '{B6163D99-F46A-4580-BB42-BF276A507A14}', '2024-01-01', @puk, @prk)",
                ("@id", id), ("@name", "Rest " + id), ("@guid", Guid.NewGuid().ToString()), ("@puk", puk), ("@prk", prk));
            return id;
        }

        internal static string IssueJson(int product) =>
            "{\"eEmail\":\"buyer" + product + "@example.com\",\"productId\":" + product + ",\"majorVersion\":1,\"minorVersion\":0," +
            "\"quantity\":1,\"qlmVersion\":\"5.0.00\",\"expiryDate\":\"" + (DateTime.Today.Year + 5) + "-01-01T00:00:00\",\"expiryDuration\":-1}";

        // Ping: the REST PingHttp answers with the ping document naming the REST service's own URL.
        [Fact]
        public async Task PingHttpAnswersWithTheRestServiceUrl()
        {
            using var factory = Host();
            using var client = factory.CreateClient();

            string reply = await client.GetStringAsync(Api + "PingHttp");

            Assert.Contains("<ServiceUrl>http://localhost/api/v1/QlmApi</ServiceUrl>", reply);
            // With no error
            Assert.DoesNotContain("<error>", reply);
        }

        // GetActivationKeyFromLegacyKey answers the legacy key's first key not revoked; a key whose Disabled
        // is NULL (not revoked) threw on reading it, so the next row's revoked key was answered.
        [Fact]
        public async Task LegacyKeyIsAnsweredWithItsKeyNotRevoked()
        {
            await BehindTheLicenceCheck(async client =>
            {
                string legacy = "LEGACY" + Random.Shared.Next(1000000);
                foreach (var (key, disabled) in new[] { ("LEGACYGOOD" + legacy, (object)DBNull.Value), ("LEGACYREVOKED" + legacy, 1) })
                    ServerDb.Scalar("INSERT INTO LicenseKeys (ActivationKey, ProductID, MajorVersion, MinorVersion, NumLicenses, " +
                        "AvailableLicenses, LegacyKey, Disabled) VALUES (@k, 1, '1', '0', 1, 1, @l, @d)", ("@k", key), ("@l", legacy), ("@d", disabled));

                string reply = await Post(client, "GetActivationKeyFromLegacyKey", "{\"eLegacyKey\":\"" + legacy + "\"}");

                Assert.Contains("<result>LEGACYGOOD" + legacy + "</result>", reply);
            });
        }

        // From the start the server's licence check refuses the REST jobs (here the operations written for this
        // API); the refusal is a well-formed result document (the result writer wrote stray text around its elements).
        [Fact]
        public async Task RestJobsAreRefusedWhileTheServerLicenceIsNotValid()
        {
            using var licence = ServerHost.KeepLicence();
            ServerHost.RefuseLicence("The license server has no license key.");
            using var factory = Host();
            using var client = factory.CreateClient();

            string reply = await Post(client, "IsIllegalComputer", "{\"eActivationKey\":\"ABC\",\"computerID\":\"PC1\"}");

            Assert.Equal("The license server has no license key.", XDocument.Parse(reply).Root.Element("error").Value);
            // The query-string ActivateKey (GET, as the wizard's trial asks) answers the refusal (it threw: 405/500)
            reply = await client.GetStringAsync(Api + "ActivateKey");
            Assert.Contains("<error>The license server has no license key.</error>", reply); // (its root is a hidden name)
        }

        // Issue keys: IssueActivationKey makes a key of the product version for the customer's e-mail, signed by the
        // product's key pair, and stores it (a non-generic key: the server's switch for those is on unless set off); a key
        // of several activations holds the seats asked for (the quantity was set before WriteStart reset it: one seat).
        [Fact]
        public async Task IssueActivationKeyIssuesAndStoresAKey() => await BehindTheLicenceCheck(async client =>
        {
            int product = NewProduct();
            string email = "buyer" + product + "@example.com";
            await Post(client, "AddUser", "{\"customerName\":\"Buyer\",\"eCustomerEmail\":\"" + email + "\",\"includeInMailList\":false}");

            string reply = await Post(client, "IssueActivationKey", IssueJson(product).Replace("\"quantity\":1", "\"quantity\":3,\"multipleActivationsKey\":true,\"maintenance\":true"));

            string key = XDocument.Parse(reply).Root.Value.Trim();
            Assert.False(string.IsNullOrEmpty(key), reply);
            Assert.Equal(key, ServerDb.Scalar("SELECT ActivationKey FROM LicenseKeys WHERE ProductID = @p", ("@p", product)));
            Assert.Equal("3", ServerDb.Scalar("SELECT NumLicenses FROM LicenseKeys WHERE ProductID = @p", ("@p", product))?.ToString());
            // A key sold with a maintenance plan gets its plan's end (written IssueActivationKeySelf stored none)
            Assert.IsType<DateTime>(ServerDb.Scalar("SELECT MaintenanceRenewalDate FROM LicenseKeys WHERE ProductID = @p", ("@p", product)));
            // IssueActivationKeyEx issues the number of keys asked for, each with its user data
            await Post(client, "IssueActivationKeyEx", IssueJson(product).Replace("\"quantity\":1", "\"numKeysToIssue\":2,\"orderID\":\"\",\"userData1\":\"ud" + product + "\""));
            Assert.Equal(2L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM LicenseKeys WHERE UserData1 = @u", ("@u", "ud" + product))));
            // and the key looked up by that user data is the one not disabled
            string disabled = (string)ServerDb.Scalar("SELECT ActivationKey FROM LicenseKeys WHERE UserData1 = @u LIMIT 1", ("@u", "ud" + product));
            ServerDb.Scalar("UPDATE LicenseKeys SET Disabled = 1 WHERE ActivationKey = @k", ("@k", disabled));
            Assert.Contains("<result>" + ServerDb.Scalar("SELECT ActivationKey FROM LicenseKeys WHERE UserData1 = @u AND Disabled = 0", ("@u", "ud" + product)) + "</result>",
                await Post(client, "GetActivationKeyFromUserData", "{\"eUserData\":\"ud" + product + "\"}"));
            // and a key whose Disabled is NULL (not revoked) is answered (it threw: the next, revoked)
            ServerDb.Scalar("UPDATE LicenseKeys SET Disabled = IF(ActivationKey = @k, NULL, 1) WHERE UserData1 = @u", ("@k", disabled), ("@u", "ud" + product));
            Assert.Contains("<result>" + disabled + "</result>", await Post(client, "GetActivationKeyFromUserData", "{\"eUserData\":\"ud" + product + "\"}"));
            // User data differing by an accent only does not find that key (collation)
            ServerDb.Scalar("UPDATE LicenseKeys SET UserData1 = @v WHERE UserData1 = @u", ("@v", "ud" + product + "\u00E9"), ("@u", "ud" + product));
            Assert.DoesNotContain("<result>", await Post(client, "GetActivationKeyFromUserData", "{\"eUserData\":\"ud" + product + "e\"}"));
            // nor does an order differing by an accent only (no key answered, collation)
            await Post(client, "IssueActivationKeyEx", IssueJson(product).Replace("\"quantity\":1", "\"orderID\":\"ORD" + product + "\u00E9\""));
            Assert.Empty(XDocument.Parse(await Post(client, "GetActivationKeyFromOrder", "{\"eOrder\":\"ORD" + product + "e\"}")).Root.Value.Trim());
            // A key the store refuses (an order ID over its column) answers a document with the error (not an unclosed one)
            Assert.NotNull(XDocument.Parse(await Post(client, "IssueActivationKeyEx", IssueJson(product).Replace("\"quantity\":1", "\"orderID\":\"" + new string('o', 300) + "\""))).Root.Element("error"));
            // One asked for with no order ID (none issued: it threw) answers its error (not an empty reply)
            Assert.NotNull(XDocument.Parse(await Post(client, "IssueActivationKeyEx", IssueJson(product))).Root.Element("error"));
            // Three keys of a user group issued at once are all counted into its issued keys (not 1: each read
            // the same count and wrote it plus one)
            string group = "S48g" + product;
            ServerDb.Scalar("DELETE FROM Affiliates WHERE AffiliateID = @g", ("@g", group));
            ServerDb.Scalar("INSERT INTO Affiliates (AffiliateID, AffiliateName, NumKeysIssued) VALUES (@g, @g, 0)", ("@g", group));
            string issue = IssueJson(product).Replace("\"quantity\":1", "\"quantity\":1,\"affiliateID\":\"" + group + "\"");
            await ServerDb.AtOnce("Affiliates", () => Task.WhenAll(Post(client, "IssueActivationKey", issue), Post(client, "IssueActivationKey", issue), Post(client, "IssueActivationKey", issue)));
            Assert.Equal(3L, Convert.ToInt64(ServerDb.Scalar("SELECT NumKeysIssued FROM Affiliates WHERE AffiliateID = @g", ("@g", group))));
            // and two of them deleted at once are both taken off it (not 2, as above)
            string delete = "{\"fieldName\":\"ActivationKey\",\"eFieldValue\":\"";
            var keys = Array.ConvertAll(new[] { "ASC", "DESC" }, o => (string)ServerDb.Scalar("SELECT ActivationKey FROM LicenseKeys WHERE AffiliateID = @g ORDER BY ID " + o + " LIMIT 1", ("@g", group)));
            await ServerDb.AtOnce("Affiliates", () => Task.WhenAll(Post(client, "DeleteLicense", delete + keys[0] + "\"}"), Post(client, "DeleteLicense", delete + keys[1] + "\"}")));
            Assert.Equal(1L, Convert.ToInt64(ServerDb.Scalar("SELECT NumKeysIssued FROM Affiliates WHERE AffiliateID = @g", ("@g", group))));
            ServerDb.Scalar("DELETE FROM Affiliates WHERE AffiliateID = @g", ("@g", group));
            // so is a deleted key of a group whose ID holds '-' and '.', as the upload stores it (the delete looked
            // the group up by its ID stripped of them, found none and left the count at 1)
            group = "S49-g." + product;
            ServerDb.Scalar("DELETE FROM Affiliates WHERE AffiliateID = @g", ("@g", group));
            await Post(client, "UploadAffiliates", "{\"eAffiliatesXml\":\"<affiliates><affiliate id='" + group + "' name='" + group + "' /></affiliates>\"}");
            await Post(client, "IssueActivationKey", issue.Replace("S48g" + product, group));
            await Post(client, "DeleteLicense", delete + ServerDb.Scalar("SELECT ActivationKey FROM LicenseKeys WHERE AffiliateID = @g", ("@g", group)) + "\"}");
            Assert.Equal("0", ServerDb.Scalar("SELECT NumKeysIssued FROM Affiliates WHERE AffiliateID = @g", ("@g", group))?.ToString());
            ServerDb.Scalar("DELETE FROM Affiliates WHERE AffiliateID = @g", ("@g", group));
            // The key is the existing customer's (it was stored with UserID 0)
            Assert.Equal(ServerDb.Scalar("SELECT CustomerID FROM Customers WHERE Email = @e", ("@e", email))?.ToString(),
                ServerDb.Scalar("SELECT UserID FROM LicenseKeys WHERE ProductID = @p", ("@p", product))?.ToString());
            ServerDb.Scalar("DELETE FROM Customers WHERE Email = @e", ("@e", email));
        });

        // Activate: an issued key is activated and its computer key comes back (the REST service's lock objects were
        // never made, so every activation was refused as "in progress"; a key without renewal date counted as expired).
        [Fact]
        public async Task ActivateKeyExActivatesAnIssuedKey() => await BehindTheLicenceCheck(async client =>
        {
            int product = NewProduct();
            string key = XDocument.Parse(await Post(client, "IssueActivationKey", IssueJson(product))).Root.Value.Trim();

            string reply = await Post(client, "ActivateKeyEx", "{\"eActivationKey\":\"" + key + "\",\"pcid\":\"PC-" + product +
                "\",\"computerName\":\"box\",\"productID\":" + product + ",\"majorVersion\":1,\"minorVersion\":0,\"qlmVersion\":\"6.0.00\"}");

            // (the reply's root element is a hidden-string name, so it is read as text)
            Assert.Contains("<avkey>" + key + "</avkey>", reply);
            Assert.DoesNotContain("<errorCode>" + (int)QlmLicenseLib.EServerErrorCode.License_ActivationOnSameDevice_InProgress + "</errorCode>", reply);
            Assert.DoesNotContain("KEY_CODE_LICENSE_EXPIRED", reply);
            Assert.Matches("<pckey>[A-Z0-9]+</pckey>", reply);
            // The activation closes the connection its fraud check opens (left to a collection, the database
            // ran out of connections under load and activations failed)
            await ServerDb.AssertNoConnectionLeft(() => Post(client, "ActivateKeyEx", "{\"eActivationKey\":\"" + key + "\",\"pcid\":\"PC-" + product + "\",\"productID\":" + product + "}"));
            // A key whose Disabled is NULL (UpdateLicenseInfo's Disabled='NULL', the first commit's "Can be set to NULL")
            // is activated as not revoked (its read threw: no computer key)
            key = XDocument.Parse(await Post(client, "IssueActivationKey", IssueJson(product))).Root.Value.Trim();
            await Post(client, "UpdateLicenseInfo", "{\"eActivationKey\":\"" + key + "\",\"xmlData\":\"<x Disabled='NULL' />\",\"tableName\":\"LicenseKeys\",\"filter\":\"\"}");
            Assert.Matches("<pckey>[A-Z0-9]+</pckey>", await Post(client, "ActivateKeyEx", "{\"eActivationKey\":\"" + key + "\",\"pcid\":\"PCN-" + product +
                "\",\"productID\":" + product + ",\"majorVersion\":1,\"minorVersion\":0,\"qlmVersion\":\"6.0.00\"}"));

            // The computer key of "Jürgen-PC" is refused on "Järgen-PC" (the library's written step gave the
            // engine the ID as such, where every copy Base64-encodes a non-ASCII one: the engine read both alike).
            key = XDocument.Parse(await Post(client, "IssueActivationKey", IssueJson(product))).Root.Value.Trim();
            reply = await Post(client, "ActivateKeyEx", "{\"eActivationKey\":\"" + key + "\",\"pcid\":\"Jürgen-PC\",\"computerName\":\"box\",\"productID\":" +
                product + ",\"majorVersion\":1,\"minorVersion\":0,\"qlmVersion\":\"6.0.00\"}");
            var client1 = new QlmLicenseLib.QlmLicense(false, "", "", "", false);
            client1.DefineProduct(product, "Rest", 1, 0, "{B6163D99-F46A-4580-BB42-BF276A507A14}", "");
            client1.PublicKey = (string)ServerDb.Scalar("SELECT PuK FROM Products WHERE ID=@p", ("@p", product));
            client1.ValidateLicenseEx(System.Text.RegularExpressions.Regex.Match(reply, "<pckey>([A-Z0-9]+)</pckey>").Groups[1].Value, "Järgen-PC");
            Assert.NotEqual(0, (int)client1.GetStatus() & (int)MelleVio.ELicenseStatus.EKeyInvalid);
            // With Jurgen-PC blocked for a key, Jürgen-PC is not (its computer permissions were found without accents)
            key = XDocument.Parse(await Post(client, "IssueActivationKey", IssueJson(product))).Root.Value.Trim();
            ServerDb.Scalar("INSERT INTO ComputerProperties (ActivationKey, ComputerID, Permissions, ModifiedDate) VALUES (@k, 'Jurgen-PC', 0, NOW())", ("@k", key));
            Assert.Matches("<pckey>[A-Z0-9]+</pckey>", await Post(client, "ActivateKeyEx", "{\"eActivationKey\":\"" + key + "\",\"pcid\":\"Jürgen-PC\",\"productID\":" +
                product + ",\"majorVersion\":1,\"minorVersion\":0,\"qlmVersion\":\"6.0.00\"}"));
            // The block's deletion sent twice by the admin data sync (UploadComputerProperties) leaves no block
            string unblock = "<computerProperties><computerProperty activationKey='" + key + "' computerID='Jurgen-PC' permissions='0' deleted='True' /></computerProperties>";
            foreach (int pass in new[] { 1, 2 })
                Assert.DoesNotContain("<error>", await Post(client, "UploadComputerProperties", "{\"ePropertiesXml\":\"" + unblock + "\"}"));
            Assert.Equal(0L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM ComputerProperties WHERE ActivationKey=@k", ("@k", key))));

            // A 1.0 key whose maintenance plan runs until the day 2.0 was released is activated for 2.0 (the
            // renewal was read under a column no table holds, ExpiryDate, so every such key was refused a newer version).
            key = XDocument.Parse(await Post(client, "IssueActivationKey", IssueJson(product))).Root.Value.Trim();
            ServerDb.Scalar("UPDATE LicenseKeys SET MaintenanceRenewalDate='2024-06-01' WHERE ActivationKey=@k", ("@k", key));
            ServerDb.Scalar("INSERT INTO Products (ID, ProductName, Major, Minor, GUID, `Key`, ReleaseDate, PuK, PrK, ProductProperties) SELECT ID, " +
                "ProductName, '2', '0', UUID(), `Key`, '2024-06-01', PuK, PrK, '<ProductProperties><Property ID=\"a1\" name=\"Tier\" category=\"Ed\" " +
                "defaultValue=\"b\" value=\"b\" type=\"string\" help=\"\" /></ProductProperties>' FROM Products WHERE ID=@p", ("@p", product));
            QlmWebService.Global.RefreshProducts = true;
            reply = await Post(client, "ActivateKeyEx", "{\"eActivationKey\":\"" + key + "\",\"pcid\":\"PC2-" + product +
                "\",\"computerName\":\"box\",\"productID\":" + product + ",\"majorVersion\":2,\"minorVersion\":0,\"qlmVersion\":\"6.0.00\"}");
            Assert.Matches("<pckey>[A-Z0-9]+</pckey>", reply);
            // The key takes 2.0's properties (its filter, encrypted by the server itself, was read as sent: "Missing operand")
            Assert.Contains("Tier", ServerDb.Scalar("SELECT Properties FROM LicenseKeys WHERE ActivationKey=@k", ("@k", key)).ToString());

            // Trial keys are activated on two computers that send no name (the trial count took any other key of
            // the product, or activation of a 3-seat key, with an empty computer name for an earlier trial: TrialExceeded).
            string seats = XDocument.Parse(await Post(client, "IssueActivationKey", IssueJson(product).Replace("\"quantity\":1",
                "\"quantity\":3,\"multipleActivationsKey\":true"))).Root.Value.Trim();
            key = XDocument.Parse(await Post(client, "IssueActivationKey", IssueJson(product))).Root.Value.Trim();
            ServerDb.Scalar("UPDATE LicenseKeys SET LicenseModel=2, SubscriptionExpiryDate='2130-01-01', Features='0:1' WHERE ProductID=@p", ("@p", product));
            // nor by another computer's nameless trial in the key history (the history's twin of the case above).
            ServerDb.Scalar("INSERT INTO LicenseKeysHistory (ActivationKey, ComputerID, ComputerName, ProductID, LicenseModel, SubscriptionExpiryDate, Disabled) " +
                "VALUES ('OLD', @pc, '', @p, 2, '2130-01-01', 0)", ("@pc", "PC9-" + product), ("@p", product));
            // nor by another computer's trial under the same name, "box" (the sources matched ID or name, not both).
            string named = XDocument.Parse(await Post(client, "IssueActivationKey", IssueJson(product))).Root.Value.Trim();
            ServerDb.Scalar("UPDATE LicenseKeys SET LicenseModel=2, SubscriptionExpiryDate='2130-01-01' WHERE ActivationKey=@k", ("@k", named));
            foreach (var (k, pc, name) in new[] { (seats, "PC3-", ""), (key, "PC4-", ""), (named, "PCA-", "box") })
                Assert.Matches("<pckey>[A-Z0-9]+</pckey>", await Post(client, "ActivateKeyEx", "{\"eActivationKey\":\"" + k +
                    "\",\"pcid\":\"" + pc + product + "\",\"computerName\":\"" + name + "\",\"productID\":" + product + ",\"majorVersion\":1,\"minorVersion\":0}"));
            // nor by its trials under the name with other accents, in the keys, the history or the log (collation)
            string accent = XDocument.Parse(await Post(client, "IssueActivationKey", IssueJson(product))).Root.Value.Trim();
            ServerDb.Scalar("UPDATE LicenseKeys SET LicenseModel=2, SubscriptionExpiryDate='2130-01-01' WHERE ActivationKey=@k", ("@k", accent));
            ServerDb.Scalar("INSERT INTO LicenseKeysHistory (ActivationKey, ComputerID, ComputerName, ProductID, LicenseModel, SubscriptionExpiryDate, Disabled) " +
                "VALUES ('OLD', @pc, 'b\u00F2x', @p, 2, '2130-01-01', 0)", ("@pc", "PCA-" + product), ("@p", product));
            foreach (var (k, name) in new[] { (seats, "b\u00F4x"), (accent, "b\u00F6x") })
                Assert.Matches("<pckey>[A-Z0-9]+</pckey>", await Post(client, "ActivateKeyEx", "{\"eActivationKey\":\"" + k +
                    "\",\"pcid\":\"PCA-" + product + "\",\"computerName\":\"" + name + "\",\"productID\":" + product + ",\"majorVersion\":1,\"minorVersion\":0}"));
            // An activated 3-seat key is no non-installed order (the written count read ActivationCount, 0 on its row)
            ServerDb.Scalar("UPDATE LicenseKeys SET OrderDate='2099-01-01' WHERE ActivationKey=@k", ("@k", seats));
            Assert.Contains("<result>0</result>", await Post(client, "GetNonInstalledOrdersCount",
                "{\"licenseModel\":2,\"minDate\":\"2099-01-01T00:00:00\",\"maxDate\":\"2099-01-01T00:00:00\"}"));

            // The admin's settings (SetServerProperties, key_activation_service/enforceMaxTrialsWhenActivating and
            // useDurationToSetExpiryDateWhenActivating off, maintenancePlanPeriodInDays 90) let a second trial through on one
            // computer, leave a 30-day subscription its own expiry and give a plan of 90 days (all three were read under the
            // category's name alone: TrialExceeded, cut to 30 days, 365).
            await Post(client, "SetServerProperties", "{\"ePropertiesXml\":\"<QlmLicense><Public><ServerProp Cat='key_activation_service' " +
                "Name='enforceMaxTrialsWhenActivating' Val='false'/><ServerProp Cat='key_activation_service' Name='useDurationToSetExpiryDateWhenActivating' Val='false'/>" +
                "<ServerProp Cat='key_activation_service' Name='maintenancePlanPeriodInDays' Val='90'/></Public></QlmLicense>\"}");
            string trial = XDocument.Parse(await Post(client, "IssueActivationKey", IssueJson(product))).Root.Value.Trim();
            string sub = XDocument.Parse(await Post(client, "IssueActivationKey", IssueJson(product))).Root.Value.Trim();
            ServerDb.Scalar("UPDATE LicenseKeys SET LicenseModel=2, SubscriptionExpiryDate='2130-01-01' WHERE ActivationKey=@k", ("@k", trial));
            ServerDb.Scalar("UPDATE LicenseKeys SET LicenseModel=3, SubscriptionDuration=30, SubscriptionExpiryDate=NULL, OrderStatus=2, MaintenancePlanNotification=1 WHERE ActivationKey=@k", ("@k", sub));
            string both = string.Empty;
            foreach (var (k, pc) in new[] { (trial, "PC4-"), (sub, "PC5-") })
                both += await Post(client, "ActivateKeyEx", "{\"eActivationKey\":\"" + k + "\",\"pcid\":\"" + pc + product +
                    "\",\"computerName\":\"\",\"productID\":" + product + ",\"majorVersion\":1,\"minorVersion\":0}");
            ServerDb.Scalar("DELETE FROM ServerProperties WHERE Category='key_activation_service' AND PropertyName IN ('enforceMaxTrialsWhenActivating', 'useDurationToSetExpiryDateWhenActivating', 'maintenancePlanPeriodInDays')");
            Assert.DoesNotContain("TrialExceeded", both);
            Assert.Equal(DBNull.Value, ServerDb.Scalar("SELECT SubscriptionExpiryDate FROM LicenseKeys WHERE ActivationKey=@k", ("@k", sub)));
            Assert.Equal("90", ServerDb.Scalar("SELECT DATEDIFF(MaintenanceRenewalDate, CURDATE()) FROM LicenseKeys WHERE ActivationKey=@k", ("@k", sub)).ToString());

            // A one-seat key's renewal rebuilds the computer key the library reads (the seat count was read under
            // a name no column holds, so only ActivationLog's keys, which a one-seat key has none of, were rebuilt), with the
            // key's features as the activation gave them (they were read under a name no column holds: none).
            string prk = (string)ServerDb.Scalar("SELECT PrK FROM Products WHERE ID=@p AND Major='1'", ("@p", product));
            ServerDb.Scalar("UPDATE Products SET PrK=@k WHERE ID=@p", ("@k", IsUtils.IsCrypt.Encrypt(prk, QlmLicenseLib.mf.phl(QlmLicenseLib.mf.phk()))), ("@p", product));
            QlmWebService.Global.RefreshProducts = true;
            await Post(client, "RenewSubscriptionEx2", "{\"eActivationKey\":\"" + key + "\",\"expiryDate\":\"2031-06-01T00:00:00\"}");
            var license = new QlmLicenseLib.QlmLicense(false, "", "", "", false);
            license.DefineProduct(product, "Rest", 1, 0, "{B6163D99-F46A-4580-BB42-BF276A507A14}", "");
            license.PublicKey = (string)ServerDb.Scalar("SELECT PuK FROM Products WHERE ID=@p AND Major='1'", ("@p", product));
            license.ValidateLicenseEx((string)ServerDb.Scalar("SELECT ComputerKey FROM LicenseKeys WHERE ActivationKey=@k", ("@k", key)), "PC4-" + product);
            Assert.Equal(new DateTime(2031, 6, 1), license.ExpiryDate.Date);
            Assert.True(license.IsFeatureEnabledEx(0, 1));

            // With the admin's SERVER_ALLOW_INFINITE_EXPIRY_DATES and ALLOW_SAAP_CONSUMER_KEY_REGISTRATION true a
            // generic key's subscription is renewed without end (both were read as a property "false"/"true" of a category named so).
            await Post(client, "SetServerProperties", "{\"ePropertiesXml\":\"<QlmLicense><Public><ServerProp Cat='' Name='SERVER_ALLOW_INFINITE_EXPIRY_DATES' Val='true'/>" +
                "<ServerProp Cat='' Name='ALLOW_SAAP_CONSUMER_KEY_REGISTRATION' Val='true'/></Public></QlmLicense>\"}");
            ServerDb.Scalar("UPDATE LicenseKeys SET GenericLicense=1 WHERE ActivationKey=@k", ("@k", key));
            reply = await Post(client, "RenewSubscriptionEx2", "{\"eActivationKey\":\"" + key + "\",\"expiryDate\":\"1901-01-01T00:00:00\"}");
            ServerDb.Scalar("DELETE FROM ServerProperties WHERE PropertyName IN ('SERVER_ALLOW_INFINITE_EXPIRY_DATES', 'ALLOW_SAAP_CONSUMER_KEY_REGISTRATION')");
            Assert.Contains("SubcriptionUpdated", reply);
            Assert.Equal(DBNull.Value, ServerDb.Scalar("SELECT SubscriptionExpiryDate FROM LicenseKeys WHERE ActivationKey=@k", ("@k", key)));

            ServerDb.Scalar("UPDATE Products SET PrK=@k WHERE ID=@p", ("@k", prk), ("@p", product));
            QlmWebService.Global.RefreshProducts = true;
            // Subscriptions on a computer (a key, a seat, a released key) are no trials: its first trial is
            // activated, by computer ID alone too (the trial sources took any key with an end date: TrialExceeded).
            foreach (var (pc, byId) in new[] { ("PC7-", "true"), ("PC8-", "false") })
            {
                ServerDb.SetProperty("ServerPropSection_Registration", "ServerPropName_CloseTrialsAfterMinDaysBetweenTrials", byId);
                string[] k = new string[3];
                for (int i = 0; i < 3; i++)
                    k[i] = XDocument.Parse(await Post(client, "IssueActivationKey", IssueJson(product))).Root.Value.Trim();
                ServerDb.Scalar("UPDATE LicenseKeys SET LicenseModel=3, SubscriptionExpiryDate='2130-01-01', ComputerID=@pc WHERE ActivationKey IN (@a, @b)",
                    ("@pc", pc + product), ("@a", k[0]), ("@b", k[1]));
                ServerDb.Scalar("INSERT INTO ActivationLog (ActivationKey, ComputerID, ComputerName) VALUES (@k, @pc, @pc)", ("@k", k[1]), ("@pc", pc + product));
                ServerDb.Scalar("INSERT INTO LicenseKeysHistory (ActivationKey, ComputerID, ComputerName, ProductID, LicenseModel, SubscriptionExpiryDate, Disabled) " +
                    "VALUES ('OLD', @pc, @pc, @p, 3, '2130-01-01', 0)", ("@pc", pc + product), ("@p", product));
                ServerDb.Scalar("UPDATE LicenseKeys SET LicenseModel=2, SubscriptionExpiryDate='2130-01-01' WHERE ActivationKey=@k", ("@k", k[2]));
                Assert.Matches("<pckey>[A-Z0-9]+</pckey>", await Post(client, "ActivateKeyEx", "{\"eActivationKey\":\"" + k[2] +
                    "\",\"pcid\":\"" + pc + product + "\",\"computerName\":\"" + pc + product + "\",\"productID\":" + product + ",\"majorVersion\":1,\"minorVersion\":0}"));
            }
            ServerDb.Scalar("DELETE FROM ServerProperties WHERE PropertyName='ServerPropName_CloseTrialsAfterMinDaysBetweenTrials'");

            // With at most 2 activations per system a 3-seat key is activated twice on one computer, then refused
            // (the limit was compared with the key's seats, 3, so the second activation was refused).
            using var limited = ServerHost.Create("encryptArgs", "false", "defaultQlmVersion", "6.0.00", "maxActivationsPerSystem", "2", "maxActivationsEnforcedOnVMsOnly", "false");
            using var client2 = limited.CreateClient();
            key = XDocument.Parse(await Post(client2, "IssueActivationKey", IssueJson(product).Replace("\"quantity\":1",
                "\"quantity\":3,\"multipleActivationsKey\":true"))).Root.Value.Trim();
            string replies = string.Empty;
            for (int i = 0; i < 3; i++)
                replies += await Post(client2, "ActivateKeyEx", "{\"eActivationKey\":\"" + key + "\",\"pcid\":\"PC6-" + product +
                    "\",\"computerName\":\"box\",\"productID\":" + product + ",\"majorVersion\":1,\"minorVersion\":0,\"qlmVersion\":\"6.0.00\"}");
            Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(replies, "<pckey>[A-Z0-9]+</pckey>").Count);
            Assert.Contains("<errorCode>" + (int)QlmLicenseLib.EServerErrorCode.License_ExceededMaxActivationsPerSystem + "</errorCode>", replies);

            // With several versions allowed on one system, a 3-seat key activated on one computer for 1.0, then twice
            // for 2.0, takes two seats (the computer's row was the first found, 1.0's: each 2.0 activation took another seat).
            using var versions = ServerHost.Create("encryptArgs", "false", "defaultQlmVersion", "6.0.00", "allowMultipleProductVersionsOnSameSystem", "true");
            using var client4 = versions.CreateClient();
            key = XDocument.Parse(await Post(client4, "IssueActivationKey", IssueJson(product).Replace("\"quantity\":1",
                "\"quantity\":3,\"multipleActivationsKey\":true"))).Root.Value.Trim();
            ServerDb.Scalar("UPDATE LicenseKeys SET MaintenanceRenewalDate='2024-06-01' WHERE ActivationKey=@k", ("@k", key));
            foreach (int major in new[] { 1, 2, 2 })
                Assert.Matches("<pckey>[A-Z0-9]+</pckey>", await Post(client4, "ActivateKeyEx", "{\"eActivationKey\":\"" + key + "\",\"pcid\":\"PC7-" +
                    product + "\",\"computerName\":\"box\",\"productID\":" + product + ",\"majorVersion\":" + major + ",\"minorVersion\":0,\"qlmVersion\":\"6.0.00\"}"));
            Assert.Equal("1", ServerDb.Scalar("SELECT AvailableLicenses FROM LicenseKeys WHERE ActivationKey=@k", ("@k", key))?.ToString());

            // With two trials allowed per computer, a 3-seat trial of this product of two versions and a second trial
            // are activated on one computer (the activation log's view joined each version's row: one trial counted twice).
            using var twoTrials = ServerHost.Create("encryptArgs", "false", "defaultQlmVersion", "6.0.00",
                "enforceMaxTrialsWhenActivating", "true", "numberOfTrialLicensesAllowedPerClient", "2");
            using var client3 = twoTrials.CreateClient();
            seats = XDocument.Parse(await Post(client3, "IssueActivationKey", IssueJson(product).Replace("\"quantity\":1",
                "\"quantity\":3,\"multipleActivationsKey\":true"))).Root.Value.Trim();
            key = XDocument.Parse(await Post(client3, "IssueActivationKey", IssueJson(product))).Root.Value.Trim();
            ServerDb.Scalar("UPDATE LicenseKeys SET LicenseModel=2, SubscriptionExpiryDate='2130-01-01' WHERE ActivationKey IN (@a, @b)", ("@a", seats), ("@b", key));
            foreach (string k in new[] { seats, key })
                Assert.Matches("<pckey>[A-Z0-9]+</pckey>", await Post(client3, "ActivateKeyEx", "{\"eActivationKey\":\"" + k + "\",\"pcid\":\"PCB-" +
                    product + "\",\"computerName\":\"box\",\"productID\":" + product + ",\"majorVersion\":1,\"minorVersion\":0}"));
            // so is a second trial where the first was released and activated again on that computer (its key row
            // and its history row were each counted: TrialExceeded with two allowed)
            var (once, next) = (XDocument.Parse(await Post(client3, "IssueActivationKey", IssueJson(product))).Root.Value.Trim(),
                XDocument.Parse(await Post(client3, "IssueActivationKey", IssueJson(product))).Root.Value.Trim());
            ServerDb.Scalar("UPDATE LicenseKeys SET LicenseModel=2, SubscriptionExpiryDate='2130-01-01' WHERE ActivationKey IN (@a, @b)", ("@a", once), ("@b", next));
            string again = "{\"eActivationKey\":\"" + once + "\",\"pcid\":\"PCE-" + product + "\",\"computerName\":\"box\",\"productID\":" + product + ",\"majorVersion\":1,\"minorVersion\":0}";
            await Post(client3, "ActivateKeyEx", again);
            await Post(client3, "ReleaseKey", "{\"fieldName\":\"ActivationKey\",\"eFieldValue\":\"" + once + "\",\"computerID\":\"PCE-" + product + "\"}");
            await Post(client3, "ActivateKeyEx", again);
            Assert.Matches("<pckey>[A-Z0-9]+</pckey>", await Post(client3, "ActivateKeyEx", again.Replace(once, next)));

            // With one trial allowed, Jürgen-PC and Jurgen-PC are not refused their first trials for each other's
            // or Jùrgen-PC's in the key history (keys and history compared computer IDs without accents, as the log did: TrialExceeded).
            var (first, second) = (XDocument.Parse(await Post(client, "IssueActivationKey", IssueJson(product))).Root.Value.Trim(),
                XDocument.Parse(await Post(client, "IssueActivationKey", IssueJson(product))).Root.Value.Trim());
            ServerDb.Scalar("UPDATE LicenseKeys SET LicenseModel=2, SubscriptionExpiryDate='2130-01-01' WHERE ActivationKey IN (@a, @b)", ("@a", first), ("@b", second));
            ServerDb.Scalar("INSERT INTO LicenseKeysHistory (ActivationKey, ComputerID, ComputerName, ProductID, LicenseModel, SubscriptionExpiryDate, Disabled) " +
                "VALUES ('OLD', @pc, 'box', @p, 2, '2130-01-01', 0)", ("@pc", "Jùrgen-PC" + product), ("@p", product));
            foreach (var (k, pc) in new[] { (first, "Jürgen-PC"), (second, "Jurgen-PC") })
                Assert.Matches("<pckey>[A-Z0-9]+</pckey>", await Post(client, "ActivateKeyEx", "{\"eActivationKey\":\"" + k + "\",\"pcid\":\"" + pc +
                    product + "\",\"computerName\":\"box\",\"productID\":" + product + ",\"majorVersion\":1,\"minorVersion\":0}"));

            // Of two trials activated at once on one computer (one allowed) one is refused (each counted the computer's
            // trials before either was written: both were activated)
            (first, second) = (XDocument.Parse(await Post(client, "IssueActivationKey", IssueJson(product))).Root.Value.Trim(),
                XDocument.Parse(await Post(client, "IssueActivationKey", IssueJson(product))).Root.Value.Trim());
            ServerDb.Scalar("UPDATE LicenseKeys SET LicenseModel=2, SubscriptionExpiryDate='2130-01-01' WHERE ActivationKey IN (@a, @b)", ("@a", first), ("@b", second));
            var atOnce = await ServerDb.AtOnce("LicenseKeys", () => Task.WhenAll(Array.ConvertAll(new[] { first, second }, k => Post(client, "ActivateKeyEx", "{\"eActivationKey\":\"" + k +
                "\",\"pcid\":\"PCC-" + product + "\",\"computerName\":\"box\",\"productID\":" + product + ",\"majorVersion\":1,\"minorVersion\":0}"))));
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(string.Concat(atOnce.Result), "<pckey>[A-Z0-9]+</pckey>"));

            // A trial whose Disabled is NULL (as a restored row, UpdateDataSetEx, stores it) is not revoked and counts:
            // reading it threw, the count was left and a second trial let through
            (first, second) = (XDocument.Parse(await Post(client, "IssueActivationKey", IssueJson(product))).Root.Value.Trim(),
                XDocument.Parse(await Post(client, "IssueActivationKey", IssueJson(product))).Root.Value.Trim());
            ServerDb.Scalar("UPDATE LicenseKeys SET LicenseModel=2, SubscriptionExpiryDate='2130-01-01' WHERE ActivationKey IN (@a, @b)", ("@a", first), ("@b", second));
            foreach (string k in new[] { first, second })
            {
                reply = await Post(client, "ActivateKeyEx", "{\"eActivationKey\":\"" + k + "\",\"pcid\":\"PCN-" + first +
                    "\",\"computerName\":\"box\",\"productID\":" + product + ",\"majorVersion\":1,\"minorVersion\":0}");
                ServerDb.Scalar("UPDATE LicenseKeys SET Disabled=NULL WHERE ActivationKey=@a", ("@a", first));
            }
            Assert.Contains("TrialExceeded", reply);
            // so does such a trial in the key history (a history trial whose Disabled is NULL, as `UpdateLicenseInfoEx` stores it: its NULL threw alike)
            ServerDb.Scalar("INSERT INTO LicenseKeysHistory (ActivationKey, ComputerID, ComputerName, ProductID, LicenseModel, SubscriptionExpiryDate) " +
                "VALUES ('OLD', @pc, 'box', @p, 2, '2130-01-01')", ("@pc", "PCN-" + second), ("@p", product));
            Assert.Contains("TrialExceeded", await Post(client, "ActivateKeyEx", "{\"eActivationKey\":\"" + second + "\",\"pcid\":\"PCN-" + second +
                "\",\"computerName\":\"box\",\"productID\":" + product + ",\"majorVersion\":1,\"minorVersion\":0}"));

            // With 0 days between trials counted from the expiry, a computer's trial ending in 10 hours still refuses a
            // second (the span's Days, -0.4 truncated to 0, passed it, where one ending in 48 hours refused it).
            ServerDb.SetProperty("ServerPropSection_Registration", "ServerPropName_MinDaysBetweenTrials", "0");
            ServerDb.SetProperty("ServerPropSection_Registration", "ServerPropName_MinDaysBetweenTrialsDateField", "ServerPropValue_MinDaysBetweenTrialsDateField_SubExpDate");
            (first, second) = (XDocument.Parse(await Post(client, "IssueActivationKey", IssueJson(product))).Root.Value.Trim(),
                XDocument.Parse(await Post(client, "IssueActivationKey", IssueJson(product))).Root.Value.Trim());
            ServerDb.Scalar("UPDATE LicenseKeys SET LicenseModel=2, SubscriptionExpiryDate='2130-01-01' WHERE ActivationKey IN (@a, @b)", ("@a", first), ("@b", second));
            foreach (string k in new[] { first, second })
            {
                reply = await Post(client, "ActivateKeyEx", "{\"eActivationKey\":\"" + k + "\",\"pcid\":\"PCD-" + product +
                    "\",\"computerName\":\"box\",\"productID\":" + product + ",\"majorVersion\":1,\"minorVersion\":0}");
                ServerDb.Scalar("UPDATE LicenseKeys SET SubscriptionExpiryDate=NOW() + INTERVAL 10 HOUR WHERE ActivationKey=@a", ("@a", first));
            }
            ServerDb.Scalar("DELETE FROM ServerProperties WHERE PropertyName IN ('ServerPropName_MinDaysBetweenTrials', 'ServerPropName_MinDaysBetweenTrialsDateField')");
            Assert.Contains("TrialExceeded", reply);
        });

        // Release: a key is released by the field the clients name ("ActivationKey"); a computer the key is not
        // activated on is refused, the computer it was activated on is released.
        [Fact]
        public async Task ReleaseKeyRefusesAnotherComputerAndReleasesTheActivatedOne() => await BehindTheLicenceCheck(async client =>
        {
            int product = NewProduct();
            string key = XDocument.Parse(await Post(client, "IssueActivationKey", IssueJson(product))).Root.Value.Trim();

            string reply = await Post(client, "ReleaseKey", "{\"fieldName\":\"ActivationKey\",\"eFieldValue\":\"" + key + "\",\"computerID\":\"PC-ELSEWHERE\"}");

            XElement root = XDocument.Parse(reply).Root;
            Assert.Equal(key, root.Element("LicenseKey")?.Value);
            Assert.Equal("216", root.Element("errorCode")?.Value);

            await Post(client, "ActivateKeyEx", "{\"eActivationKey\":\"" + key + "\",\"pcid\":\"PC-" + product +
                "\",\"computerName\":\"box\",\"productID\":" + product + ",\"majorVersion\":1,\"minorVersion\":0,\"qlmVersion\":\"6.0.00\"}");
            // so is another computer where the key's activation count is NULL (an imported row): its read threw
            // before the computer check (error 3000 with result 0, the key released)
            ServerDb.Scalar("UPDATE LicenseKeys SET ActivationCount=NULL WHERE ActivationKey=@k", ("@k", key));
            Assert.Contains("<errorCode>217</errorCode>", await Post(client, "ReleaseKey", "{\"fieldName\":\"ActivationKey\",\"eFieldValue\":\"" + key + "\",\"computerID\":\"PC-ELSEWHERE\"}"));
            // and where its release count is NULL (a row restored without it): its read threw the same way
            ServerDb.Scalar("UPDATE LicenseKeys SET ReleaseCount=NULL WHERE ActivationKey=@k", ("@k", key));
            Assert.Contains("<errorCode>217</errorCode>", await Post(client, "ReleaseKey", "{\"fieldName\":\"ActivationKey\",\"eFieldValue\":\"" + key + "\",\"computerID\":\"PC-ELSEWHERE\"}"));
            reply = await Post(client, "ReleaseKey", "{\"fieldName\":\"ActivationKey\",\"eFieldValue\":\"" + key + "\",\"computerID\":\"PC-" + product + "\"}");
            root = XDocument.Parse(reply).Root;
            Assert.Equal("0", root.Element("result_code")?.Value);
            Assert.Equal("PC-" + product, root.Element("ComputerID")?.Value);

            // The release's history row keeps the key's end date as SubscriptionExpiryDate, which the trial count's
            // cooldown reads (it went to UpgradeEligibilityDate, which nothing reads).
            Assert.Equal(new DateTime(DateTime.Today.Year + 5, 1, 1), ServerDb.Scalar("SELECT DATE(SubscriptionExpiryDate) FROM LicenseKeysHistory WHERE ActivationKey=@k", ("@k", key)));
            // A delete that finds no history row (another computer's) leaves the key's release count (lowered all the same)
            await Post(client, "DeleteLicenseFromHistoryTable", "{\"eActivationKey\":\"" + key + "\",\"computerID\":\"PC-ELSEWHERE\"}");
            Assert.Equal(1, Convert.ToInt32(ServerDb.Scalar("SELECT ReleaseCount FROM LicenseKeys WHERE ActivationKey=@k", ("@k", key))));
            // Deleted from the history by key and computer, each of their rows goes, as part 009's copy of the first
            // commit's statement deletes them (the written one took one row, LIMIT 1)
            ServerDb.Scalar("INSERT INTO LicenseKeysHistory (ActivationKey, ComputerID) VALUES (@k, @pc)", ("@k", key), ("@pc", "PC-" + product));
            await Post(client, "DeleteLicenseFromHistoryTable", "{\"eActivationKey\":\"" + key + "\",\"computerID\":\"PC-" + product + "\"}");
            Assert.Equal(0L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM LicenseKeysHistory WHERE ActivationKey=@k", ("@k", key))));
            // The released key's order status is 8, as the first commit's release statements (part 009's copy of
            // the adapter) and the upgrade's status rows have it (the written statement left it as issued: 0)
            Assert.Contains("<orderStatus>8</orderStatus>", await Post(client, "GetDashboardLicenseInfo", "{\"eActivationKey\":\"" + key + "\"}"));
            // so does a release with activation counting on, of a key its computer activated twice (it
            // keeps the seat, one activation less): the first commit's statement sets 8, the written one left 0
            key = XDocument.Parse(await Post(client, "IssueActivationKey", IssueJson(product))).Root.Value.Trim();
            string activation = "{\"eActivationKey\":\"" + key + "\",\"pcid\":\"PC-" + product + "\",\"computerName\":\"box\",\"productID\":" + product +
                ",\"majorVersion\":1,\"minorVersion\":0,\"qlmVersion\":\"6.0.00\"}";
            await Post(client, "ActivateKeyEx", activation);
            await Post(client, "ActivateKeyEx", activation);
            // Its release count NULL (a restored row), read again under the lock it threw (3000, key kept, status 0)
            ServerDb.Scalar("UPDATE LicenseKeys SET ReleaseCount=NULL WHERE ActivationKey=@k", ("@k", key));
            await Post(client, "ReleaseKeyEx3", "{\"fieldName\":\"ActivationKey\",\"eFieldValue\":\"" + key + "\",\"computerID\":\"PC-" + product + "\",\"useActivationCount\":true}");
            Assert.Contains("<orderStatus>8</orderStatus>", await Post(client, "GetDashboardLicenseInfo", "{\"eActivationKey\":\"" + key + "\"}"));
            // The computer keeps the key, with one activation less
            Assert.Equal("PC-" + product + "/1", ServerDb.Scalar("SELECT CONCAT(ComputerID, '/', ActivationCount) FROM LicenseKeys WHERE ActivationKey=@k", ("@k", key)));
            // Activated twice again, two such releases at once release it, as in turn (each lowered the count read
            // before the other's write: both confirmed, the computer kept the key, one activation)
            string release = "{\"fieldName\":\"ActivationKey\",\"eFieldValue\":\"" + key + "\",\"computerID\":\"PC-" + product + "\",\"useActivationCount\":true}";
            await Post(client, "ActivateKeyEx", activation);
            await ServerDb.AtOnce("LicenseKeys", () => Task.WhenAll(Post(client, "ReleaseKeyEx3", release), Post(client, "ReleaseKeyEx3", release)));
            Assert.Equal("/0", ServerDb.Scalar("SELECT CONCAT(IFNULL(ComputerID, ''), '/', ActivationCount) FROM LicenseKeys WHERE ActivationKey=@k", ("@k", key)));
            // and so does a seat of a key of two (its computer's count stands in the activation log)
            string two = XDocument.Parse(await Post(client, "IssueActivationKey", IssueJson(product).Replace("\"quantity\":1", "\"quantity\":2,\"multipleActivationsKey\":true"))).Root.Value.Trim();
            for (int i = 0; i < 2; i++) await Post(client, "ActivateKeyEx", activation.Replace(key, two));
            await ServerDb.AtOnce("ActivationLog", () => Task.WhenAll(Post(client, "ReleaseKeyEx3", release.Replace(key, two)), Post(client, "ReleaseKeyEx3", release.Replace(key, two))));
            Assert.Equal(0L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM ActivationLog WHERE ActivationKey=@k", ("@k", two))));
            // A seat of a key of two whose activation and release counts are NULL frees it (each read again under the
            // lock threw after the computer's log row went: error 3000, one seat free)
            await Post(client, "ActivateKeyEx", activation.Replace(key, two));
            ServerDb.Scalar("UPDATE LicenseKeys SET ActivationCount=NULL, ReleaseCount=NULL WHERE ActivationKey=@k", ("@k", two));
            await Post(client, "ReleaseKeyEx3", release.Replace(key, two));
            Assert.Equal(2L, Convert.ToInt64(ServerDb.Scalar("SELECT AvailableLicenses FROM LicenseKeys WHERE ActivationKey=@k", ("@k", two))));
            // A key whose Disabled is NULL (UpdateLicenseInfo's Disabled='NULL') released by its computer answers no
            // error and writes its history row, not revoked, as MigrateLicenseKey's history row has it (it threw: 3000, no row)
            key = XDocument.Parse(await Post(client, "IssueActivationKey", IssueJson(product))).Root.Value.Trim();
            await Post(client, "ActivateKeyEx", "{\"eActivationKey\":\"" + key + "\",\"pcid\":\"PCN-" + product + "\",\"productID\":" + product + ",\"majorVersion\":1,\"minorVersion\":0}");
            await Post(client, "UpdateLicenseInfo", "{\"eActivationKey\":\"" + key + "\",\"xmlData\":\"<x Disabled='NULL' />\",\"tableName\":\"LicenseKeys\",\"filter\":\"\"}");
            Assert.DoesNotContain("<error>", await Post(client, "ReleaseKey", "{\"fieldName\":\"ActivationKey\",\"eFieldValue\":\"" + key + "\",\"computerID\":\"PCN-" + product + "\"}"));
            Assert.Equal(1L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM LicenseKeysHistory WHERE ActivationKey=@k AND Disabled=0", ("@k", key))));
            // The dashboard's licence info closes the connection its fraud check opens (left to a
            // collection, 40 side by side on a 30-connection database: 18 answered "Too many connections")
            await ServerDb.AssertNoConnectionLeft(() => Post(client, "GetDashboardLicenseInfo", "{\"eActivationKey\":\"" + key + "\"}"));
        });

        // Customers: AddUser adds the customer under the next customer id.
        [Fact]
        public async Task AddUserAddsTheCustomer() => await BehindTheLicenceCheck(async client =>
        {
            // above every number stored (a new customer is numbered after the highest)
            int first = Convert.ToInt32(ServerDb.Scalar("SELECT COALESCE(MAX(CustomerID), 0) FROM Customers")) + 1 + Random.Shared.Next(1000);
            ServerDb.Scalar("INSERT INTO Customers (FullName, Email, CustomerID) VALUES ('First Customer', @e, @c)", ("@e", "first" + first + "@example.com"), ("@c", first));
            string email = "ann" + first + "@example.com";

            string reply = await Post(client, "AddUser", "{\"customerName\":\"Ann Example\",\"eCustomerEmail\":\"" + email + "\",\"customerCompany\":\"\"}");

            Assert.Equal(first + 1, Convert.ToInt32(ServerDb.Scalar("SELECT CustomerID FROM Customers WHERE Email = @e", ("@e", email))));
            Assert.Equal((first + 1).ToString(), XDocument.Parse(reply).Root.Element("userID")?.Value);
            // One the store refuses (an e-mail past its column) is answered with no number (not the one it would have had)
            reply = await Post(client, "AddUser", "{\"customerName\":\"Long\",\"eCustomerEmail\":\"" + new string('l', 260) + first + "@example.com\"}");
            Assert.Null(XDocument.Parse(reply).Root.Element("userID"));
            // Under the name it was added with
            Assert.Equal("Ann Example", ServerDb.Scalar("SELECT FullName FROM Customers WHERE Email = @e", ("@e", email)));

            // An organisation's domains are patterns ('%' a wildcard, as AddUser's domain match reads them);
            // UpdateCustomersOrganizationByDomain put '%@' before each, so it joined no customer.
            ServerDb.Scalar("INSERT INTO CustomerOrganizations (OrganizationID, OrganizationName, Domains) VALUES (@c, @c, @d)",
                ("@c", first), ("@d", "%" + first + "@example.com"));
            await Post(client, "UpdateCustomersOrganizationByDomain", "{\"eOrganization\":\"" + first + "\"}");
            Assert.Equal(2L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM Customers WHERE OrganizationID = @c", ("@c", first))));
            // Domains ending in a comma (empty entries, which the domain match drops) also joined the customer with
            // no e-mail, the 'None' one (an empty LIKE)
            ServerDb.Scalar("UPDATE CustomerOrganizations SET Domains = @d WHERE OrganizationID = @c", ("@d", "%" + first + "@example.com,"), ("@c", first));
            await Post(client, "UpdateCustomersOrganizationByDomain", "{\"eOrganization\":\"" + first + "\"}");
            Assert.Equal(2L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM Customers WHERE OrganizationID = @c", ("@c", first))));
            // A customer taken out of it (no organisation given) leaves it; its contacts are stored as given
            await Post(client, "UpdateCustomerOrganization", "{\"eOrganization\":\"\",\"customerEmail\":\"" + email + "\"}");
            Assert.Equal(1L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM Customers WHERE OrganizationID = @c", ("@c", first))));
            // Under Turkish rules (I is no capital of i) the organisation "Initech.." named in small letters was not
            // found (both names lowered by the culture), and the customer was left in none
            ServerDb.Scalar("UPDATE CustomerOrganizations SET OrganizationName = @n WHERE OrganizationID = @c", ("@n", "Initech" + first), ("@c", first));
            client.DefaultRequestHeaders.Add("X-QLM-Culture", "tr-TR");
            await Post(client, "UpdateCustomerOrganization", "{\"eOrganization\":\"initech" + first + "\",\"customerEmail\":\"" + email + "\"}");
            client.DefaultRequestHeaders.Remove("X-QLM-Culture");
            Assert.Equal(2L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM Customers WHERE OrganizationID = @c", ("@c", first))));
            await Post(client, "UpdateOrganizationContacts", "{\"eOrganization\":\"" + first + "\",\"primaryContactID\":5,\"secondaryContactID\":6}");
            Assert.Equal("5/6", ServerDb.Scalar("SELECT CONCAT(PrimaryContactID, '/', SecondaryContactID) FROM CustomerOrganizations WHERE OrganizationID = @c", ("@c", first)));
            // An organisation update the store refuses (domains past the column's size) answers an error, not "updated"
            Assert.Contains("<error>", await Post(client, "UpdateOrganization", "{\"organizationInfo\":{\"OrganizationID\":" + first +
                ",\"OrganizationName\":\"" + first + "\",\"Domains\":\"" + new string('n', 70000) + "\"}}"));
            // One it takes stores the notes given (past 64 KB too, the first commit's memo)
            string notes = "notes" + new string('n', 70000);
            await Post(client, "UpdateOrganization", "{\"organizationInfo\":{\"OrganizationID\":" + first + ",\"OrganizationName\":\"" + first +
                "\",\"OrganizationNotes\":\"" + notes + "\",\"Domains\":\"%" + first + "@example.com\"}}");
            Assert.True(notes.Equals(ServerDb.Scalar("SELECT Notes FROM CustomerOrganizations WHERE OrganizationID = @c", ("@c", first))));
            // Organisations added at once are all stored (they took one ID, last ID + 1, and all but one were refused)
            await ServerDb.AtOnce("CustomerOrganizations", () => Task.WhenAll(System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, 5), i => Post(client, "AddOrganization", "{\"organizationInfo\":{\"OrganizationName\":\"" + first + "/" + i + "\"}}"))));
            Assert.Equal(5L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM CustomerOrganizations WHERE OrganizationName LIKE @n", ("@n", first + "/%"))));
            ServerDb.Scalar("DELETE FROM CustomerOrganizations WHERE OrganizationName LIKE @n", ("@n", first + "/%"));
            // A deleted organisation keeps none of its customers (an organisation added later under its ID took them in)
            // (and leaves a customer of another organisation in it)
            ServerDb.Scalar("UPDATE Customers SET OrganizationID = @o WHERE Email = @e", ("@o", first + 1), ("@e", email));
            await Post(client, "DeleteOrganization", "{\"organizationInfo\":{\"OrganizationID\":" + first + ",\"OrganizationName\":\"" + first + "\"}}");
            Assert.Equal(0L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM Customers WHERE OrganizationID = @c", ("@c", first))));
            Assert.Equal(first + 1, Convert.ToInt32(ServerDb.Scalar("SELECT OrganizationID FROM Customers WHERE Email = @e", ("@e", email))));
            // An address differing by an accent only was refused as the customer's (MariaDB's collation).
            reply = await Post(client, "AddUser", "{\"customerName\":\"Ánn Example\",\"eCustomerEmail\":\"ánn" + first + "@example.com\"}");
            Assert.Equal((first + 2).ToString(), XDocument.Parse(reply).Root.Element("userID")?.Value);
            // A deleted customer's keys are taken from them; user data set on no key is refused
            ServerDb.Scalar("INSERT INTO LicenseKeys (ActivationKey, UserID) VALUES (@k, @c)", ("@k", "DEL" + first), ("@c", first));
            await Post(client, "DeleteUser", "{\"eCustomerEmail\":\"first" + first + "@example.com\"}");
            Assert.NotEqual(first.ToString(), ServerDb.Scalar("SELECT UserID FROM LicenseKeys WHERE ActivationKey = @k", ("@k", "DEL" + first))?.ToString());
            // A key naming no customer (-1, as DeleteUser leaves keys with no None customer) is answered not found (not "found")
            ServerDb.Scalar("UPDATE LicenseKeys SET UserID = -1 WHERE ActivationKey = @k", ("@k", "DEL" + first));
            Assert.Contains("CustomerID_NotFound", await Post(client, "GetCustomerInfoFromActivationKey", "{\"eActivationKey\":\"DEL" + first + "\"}"));
            ServerDb.Scalar("DELETE FROM LicenseKeys WHERE ActivationKey = @k", ("@k", "DEL" + first));
            Assert.Contains("<error>", await Post(client, "SetUserData", "{\"eActivationKey\":\"DEL" + first + "\",\"userData\":\"x\"}"));
            // AddUser joins the organisation whose domains match as UpdateCustomersOrganizationByDomain's LIKE
            // does, '.' itself and in any case (the domain match read them as regex syntax, case-sensitive)
            ServerDb.Scalar("INSERT INTO CustomerOrganizations (OrganizationID, OrganizationName, Domains) VALUES (@c, @c, @d)",
                ("@c", first + 3), ("@d", "%.sub" + first + ".org"));
            await Post(client, "AddUser", "{\"customerName\":\"Eve\",\"eCustomerEmail\":\"eve@notsub" + first + ".org\"}");
            await Post(client, "AddUser", "{\"customerName\":\"Bob\",\"eCustomerEmail\":\"bob@Mail.SUB" + first + ".org\"}");
            Assert.Equal("bob@Mail.SUB" + first + ".org",
                ServerDb.Scalar("SELECT GROUP_CONCAT(Email) FROM Customers WHERE OrganizationID = @c", ("@c", first + 3)));
            // Under Turkish rules (I is no capital of i) the address given again in capitals is no other customer's
            // (the update stops later, at FormatSqlDateTime's hidden format, as known)
            client.DefaultRequestHeaders.Add("X-QLM-Culture", "tr-TR");
            Assert.DoesNotContain("Res_CustomerExistsAlready", await Post(client, "UpdateUserEx", "{\"ePreviousEmail\":\"bob@Mail.SUB" + first +
                ".org\",\"customerName\":\"Bob\",\"customerEmail\":\"bob@MAIL.SUB" + first + ".org\"}"));
            // (still Turkish) a new customer's address in capitals joins the organisation whose domain is in small letters
            ServerDb.Scalar("UPDATE CustomerOrganizations SET Domains = @d WHERE OrganizationID = @c", ("@d", "%@mail" + first + ".org"), ("@c", first + 3));
            await Post(client, "AddUser", "{\"customerName\":\"Ivy\",\"eCustomerEmail\":\"ivy@MAIL" + first + ".ORG\"}");
            Assert.Equal((first + 3).ToString(), ServerDb.Scalar("SELECT OrganizationID FROM Customers WHERE Email = @e", ("@e", "ivy@MAIL" + first + ".ORG"))?.ToString());
            client.DefaultRequestHeaders.Remove("X-QLM-Culture");
            // An existing customer added again with -2 (make an organisation) is refused (1901), and no
            // organisation is made (one was, with that customer, no member of it, as its contact)
            Assert.Contains("1901", await Post(client, "AddUserEx3", "{\"customerName\":\"Ann\",\"eCustomerEmail\":\"" + email +
                "\",\"customerCompany\":\"Made" + first + "\",\"updateIfExists\":false,\"organizationID\":-2}"));
            Assert.Equal(0L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM CustomerOrganizations WHERE OrganizationName = @n", ("@n", "Made" + first))));
            // (so was one with update on from another affiliate, which may not update it)
            Assert.Contains("1901", await Post(client, "AddUserEx3", "{\"customerName\":\"Ann\",\"eCustomerEmail\":\"" + email +
                "\",\"customerCompany\":\"Made" + first + "\",\"affiliateID\":\"Other" + first + "\",\"updateIfExists\":true,\"organizationID\":-2}"));
            Assert.Equal(0L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM CustomerOrganizations WHERE OrganizationName = @n", ("@n", "Made" + first))));
        });

        // Validate: a computer the illegal-computer list holds for the key is reported as illegal.
        [Fact]
        public async Task IsIllegalComputerReportsAListedComputer() => await BehindTheLicenceCheck(async client =>
        {
            string key = "ILLEGAL" + Random.Shared.Next(1000000);
            ServerDb.Scalar("INSERT INTO IllegalComputers (UserID, ActivationKey, ComputerKey, ComputerID, ComputerName, LastAccessedDate, Reason) " +
                "VALUES (-1, @k, '', 'PC-STOLEN', 'stolen', NOW(), 'test')", ("@k", key));

            string reply = await Post(client, "IsIllegalComputer",
                "{\"eActivationKey\":\"" + key + "\",\"computerKey\":\"\",\"computerID\":\"PC-STOLEN\",\"computerName\":\"x\",\"qlmVersion\":\"5.0.00\"}");

            XElement root = XDocument.Parse(reply).Root;
            Assert.Equal("ZenvoTor", root.Name.LocalName);
            Assert.True(((int)QlmLicenseLib.EServerErrorCode.License_Illegal).ToString() == root.Element("errorCode")?.Value, reply);

            // A copy of a one-seat key's licence (its computer key) on another computer of the same name is
            // listed; the computer the key is activated on is not refused as illegal (the listing matched its key and name).
            int product = NewProduct();
            key = XDocument.Parse(await Post(client, "IssueActivationKey", IssueJson(product))).Root.Value.Trim();
            string ck = System.Text.RegularExpressions.Regex.Match(await Post(client, "ActivateKeyEx", "{\"eActivationKey\":\"" + key +
                "\",\"pcid\":\"PC-A\",\"computerName\":\"box\",\"productID\":" + product + ",\"majorVersion\":1,\"minorVersion\":0}"), "<pckey>(\\w+)<").Groups[1].Value;
            Assert.Contains(">0</", await Post(client, "GetRemainingActivations", "{\"eActivationKey\":\"" + key + "\"}")); // its seat taken
            string copy = "{\"eActivationKey\":\"" + key + "\",\"computerKey\":\"" + ck + "\",\"computerID\":\"PC-COPY\",\"computerName\":\"box\",\"qlmVersion\":\"5.0.00\"}";
            await Post(client, "IsIllegalComputer", copy);
            Assert.Contains("<errorCode>7</errorCode>", await Post(client, "IsIllegalComputer", copy));
            Assert.DoesNotContain("<errorCode>7</errorCode>", await Post(client, "IsIllegalComputer", copy.Replace("PC-COPY", "PC-A")));
        });

        // Install analytics: AnalyticsAddInstallHttp records the install the query string describes and answers
        // with its new install id.
        [Fact]
        public async Task AnalyticsAddInstallHttpRecordsTheInstall() => await BehindTheLicenceCheck(async client =>
        {
            string computer = "PC-A" + Random.Shared.Next(1000000);

            string reply = await client.GetStringAsync(Api + "AnalyticsAddInstallHttp?is_computerID=" + computer +
                "&is_computerName=box&is_productname=Demo&is_majorversion=1&is_minorversion=0&is_swversion=1.0&is_avkey=K1&is_pckey=C1");

            string installId = XDocument.Parse(reply).Root.Element("installid")?.Value;
            Assert.True(installId != null, reply);
            Assert.Equal(computer, ServerDb.Scalar("SELECT ComputerID FROM AnalyticsInstalls WHERE InstallID = @i", ("@i", installId)));
            // With the key it was made for
            Assert.Equal("K1", ServerDb.Scalar("SELECT ActivationKey FROM AnalyticsInstalls WHERE InstallID = @i", ("@i", installId)));
            // and the software version
            Assert.Equal("1.0", ServerDb.Scalar("SELECT SoftwareVersion FROM AnalyticsInstalls WHERE InstallID = @i", ("@i", installId)));
        });

        // Admin data sync: DownloadProducts hands the products (with the product just added) as a data set.
        [Fact]
        public async Task DownloadProductsHandsTheProducts() => await BehindTheLicenceCheck(async client =>
        {
            int product = NewProduct();

            string reply = await Post(client, "DownloadProducts", "{\"eRequest\":\"DownloadProducts\"}");

            Assert.True(!string.IsNullOrEmpty(XDocument.Parse(reply).Root.Element("eDataSet").Value), reply);
            var dataSet = new System.Data.DataSet();
            dataSet.ReadXml(new System.IO.StringReader(XDocument.Parse(reply).Root.Element("eDataSet").Value));
            Assert.Single(dataSet.Tables["Products"].Select("ProductID = " + product));
        });

        // Log-in: a mobile app sign-in with a password that is not the account's is refused.
        [Fact]
        public async Task MobileAppLoginRefusesAWrongPassword() => await BehindTheLicenceCheck(async client =>
        {
            string reply = await Post(client, "MobileAppLogin",
                "{\"userName\":\"nobody" + Random.Shared.Next(1000000) + "\",\"ePassword\":\"wrong\",\"deviceId\":\"d1\",\"deviceName\":\"phone\",\"forceLogin\":false}");

            XElement root = XDocument.Parse(reply).Root;
            Assert.Equal(((int)QlmLicenseLib.EServerErrorCode.Login_Error).ToString(), root.Element("errorCode").Value);
        });

        // The dashboard's counts close the connection they open (left to a collection, 40 side by
        // side on a 30-connection database: 11 answered "Too many connections")
        [Fact]
        public async Task GetDashboardInfoClosesItsConnection() => await BehindTheLicenceCheck(async client =>
        {
            string json = "{\"eCustomSearch\":\"\",\"recentOrdersPeriod\":7,\"upcomingRenewalsPeriod\":7}";
            Assert.Contains("<TotalLicenses>", await Post(client, "GetDashboardInfo", json));
            await ServerDb.AssertNoConnectionLeft(() => Post(client, "GetDashboardInfo", json));
            // With no eCustomSearch sent, BuildRecentDateClause's Replace of it threw before its own empty check
            // (error 3000 after the first counts)
            string reply = await Post(client, "GetDashboardInfo", "{\"recentOrdersPeriod\":7,\"upcomingRenewalsPeriod\":7}");
            Assert.Contains("<TotalCustomers>", reply);
            Assert.DoesNotContain("<error>", reply);
        });
    }
}
