// Written for part 002: the SQL of the written LicenseKeys adapter (CalneLio LicenseKeysTableAdapter.Commands.cs)
// against what its callers hand it, through the REST API behind the server's licence check (the test's own
// Global.licenseValid), the host with encryptArgs off, on the test database.
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class WrittenAdapterSqlTests
    {
        private const string Api = "/api/v1/QlmApi/";

        private static async Task<string> Post(HttpClient client, string operation, string json) =>
            await (await client.PostAsync(Api + operation, new StringContent(json, Encoding.UTF8, "application/json"))).Content.ReadAsStringAsync();

        private static string Activate(string key, int product) => "{\"eActivationKey\":\"" + key + "\",\"pcid\":\"PC-" + product +
            "\",\"computerName\":\"box\",\"productID\":" + product + ",\"majorVersion\":1,\"minorVersion\":0,\"qlmVersion\":\"6.0.00\"}";

        private static async Task<string> Issue(HttpClient client, int product, int seats) => XDocument.Parse(await Post(client, "IssueActivationKey",
            RestRoutesTests.IssueJson(product).Replace("\"quantity\":1", "\"quantity\":" + seats + (seats > 1 ? ",\"multipleActivationsKey\":true" : "")))).Root.Value.Trim();

        private static Task<string> Upgrade(HttpClient client, string key, int product, int major = 1) => Post(client, "UpgradeLicenseEx", "{\"eActivationKey\":\"" + key +
            "\",\"productID\":" + product + ",\"majorVersion\":" + major + ",\"minorVersion\":0,\"qlmVersion\":\"5.0.00\",\"expiryDuration\":-1,\"comment\":\"upgrade\"}");

        private static object Column(string column, string key) =>
            ServerDb.Scalar("SELECT " + column + " FROM LicenseKeys WHERE ActivationKey=@k", ("@k", key));

        private static async Task WithServer(Func<HttpClient, int, Task> body)
        {
            ServerDb.LoadSchema();
            using var licence = ServerHost.KeepLicence(true);
            using var factory = ServerHost.Create("encryptArgs", "false", "defaultQlmVersion", "6.0.00");
            using var client = factory.CreateClient();
            ZallaTra.ZallaTraFactory.Initialize("odbc");
            int product = RestRoutesTests.NewProduct();
            QlmWebService.Global.RefreshProducts = true;
            try { await body(client, product); }
            finally
            {
                ServerDb.Scalar("DELETE FROM LicenseKeys WHERE ProductID=@p", ("@p", product));
                ServerDb.Scalar("DELETE FROM Products WHERE ID=@p", ("@p", product));
                QlmWebService.Global.RefreshProducts = true;
            }
        }

        // Job 2: activating a key of several seats updates the key row's counters with the key's customer
        // (UpdateActivationInfo's fifth value is the row's UserID, as every other copy of the adapter names it); the written
        // SQL stored it as the key's ProductID, so the key lost its product on its first activation.
        [Fact]
        public async Task ActivatingASeatKeepsTheKeysProduct() => await WithServer(async (client, product) =>
        {
            string key = await Issue(client, product, 3);
            ServerDb.Scalar("UPDATE LicenseKeys SET UserID=7 WHERE ActivationKey=@k", ("@k", key)); // its customer

            string reply = await Post(client, "ActivateKeyEx", Activate(key, product));

            Assert.Matches("<pckey>[A-Z0-9]+</pckey>", reply);
            Assert.Equal(product, Convert.ToInt32(Column("ProductID", key)));
            // and the version activated, for its customer
            Assert.Equal("1/0/7", Column("MajorVersion", key) + "/" + Column("MinorVersion", key) + "/" + Column("UserID", key));
            // The seat is logged with the computer's name
            Assert.Equal("box", ServerDb.Scalar("SELECT ComputerName FROM ActivationLog WHERE ActivationKey=@k", ("@k", key)));
            // Of six computers activating a key of two seats side by side, two get a key (each took its seat from
            // the count read before the others wrote theirs: all six did, two seats still free)
            string two = await Issue(client, product, 2);
            var replies = await Task.WhenAll(Enumerable.Range(0, 6).Select(i => Post(client, "ActivateKeyEx", Activate(two, product).Replace("PC-" + product, "SIDE-" + i))));
            Assert.Equal((2, 0L), (replies.Count(r => r.Contains("<pckey>")), Convert.ToInt64(Column("AvailableLicenses", two))));
            // and the two releasing it side by side give both seats back (each wrote the count it read before the other's: one)
            await Task.WhenAll(Enumerable.Range(0, 6).Where(i => replies[i].Contains("<pckey>")).Select(i =>
                Post(client, "ReleaseKey", "{\"fieldName\":\"ActivationKey\",\"eFieldValue\":\"" + two + "\",\"computerID\":\"SIDE-" + i + "\"}")));
            Assert.Equal(2L, Convert.ToInt64(Column("AvailableLicenses", two)));
            // and a release frees no seat past the key's two (the count read again under the lock was not capped: a key edited to
            // two free while a computer held a seat had three)
            await Post(client, "ActivateKeyEx", Activate(two, product));
            await Post(client, "UpdateLicenseInfo", "{\"eActivationKey\":\"" + two + "\",\"xmlData\":\"<x AvailableLicenses='2' />\",\"tableName\":\"LicenseKeys\",\"filter\":\"\"}");
            await Post(client, "ReleaseKey", "{\"fieldName\":\"ActivationKey\",\"eFieldValue\":\"" + two + "\",\"computerID\":\"PC-" + product + "\"}");
            Assert.Equal(2L, Convert.ToInt64(Column("AvailableLicenses", two)));

            // Computers whose IDs differ by an accent take a seat each (MariaDB's default collation compared the
            // IDs without accents: Jurgen-PC was taken for Jürgen-PC and its key refused, "not valid").
            foreach (string pc in new[] { "Jürgen-PC", "Jurgen-PC" })
                Assert.Matches("<pckey>[A-Z0-9]+</pckey>", await Post(client, "ActivateKeyEx", Activate(key, product).Replace("PC-" + product, pc)));
            // A validation under a new computer name renames only that computer's seat; a release frees only its own
            await Post(client, "ValidateLicenseKey", "{\"activationKey\":\"" + key + "\",\"computerKey\":\"" + System.Text.RegularExpressions.Regex.Match(reply,
                "<pckey>(\\w+)<").Groups[1].Value + "\",\"computerID\":\"PC-" + product + "\",\"computerName\":\"box2\",\"qlmVersion\":\"6.0.00\"}");
            Assert.Equal(1L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM ActivationLog WHERE ActivationKey=@k AND ComputerName='box2'", ("@k", key))));
            // A computer holding no seat of the (full) key leaves the key's user data (its user data was stored and
            // answered to the seats' holders)
            await Post(client, "ValidateLicenseKey", "{\"activationKey\":\"" + key + "\",\"computerID\":\"PCZ\",\"userData1\":\"stranger\"}");
            Assert.Equal("", Convert.ToString(Column("UserData1", key)));
            // as on a one-seat key no computer holds (a computer's name was written onto the key row and answered as
            // the registered computer's)
            string one = await Issue(client, product, 1);
            await Post(client, "ValidateLicenseKey", "{\"activationKey\":\"" + one + "\",\"computerID\":\"PCX\",\"computerName\":\"boxX\"}");
            Assert.Equal("", Convert.ToString(Column("ComputerName", one)));
            // A validation closes the connection its fraud check opens (left to a collection, the database ran out
            // of connections under load and validations failed)
            await ServerDb.AssertNoConnectionLeft(() => Post(client, "ValidateLicenseKey", "{\"activationKey\":\"" + key + "\"}"));
            // and validations while other requests reload the product list (as after a products upload) find the
            // key's product (the list was read unlocked while a reload cleared and filled it: not found, or it changed)
            var checks = Task.WhenAll(Enumerable.Range(0, 8).Select(_ => Post(client, "ValidateLicenseKey", "{\"activationKey\":\"" + key + "\",\"computerKey\":\"" +
                System.Text.RegularExpressions.Regex.Match(reply, "<pckey>(\\w+)<").Groups[1].Value + "\",\"computerID\":\"PC-" + product + "\",\"qlmVersion\":\"6.0.00\"}")));
            while (!checks.IsCompleted) { QlmWebService.Global.RefreshProducts = true; await Task.Delay(1); }
            Assert.All(await checks, r => Assert.DoesNotContain("<error>", r));
            await Post(client, "ReleaseKey", "{\"fieldName\":\"ActivationKey\",\"eFieldValue\":\"" + key + "\",\"computerID\":\"Jurgen-PC\"}");
            Assert.Equal(2L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM ActivationLog WHERE ActivationKey=@k", ("@k", key))));
            // and marks the key released (order status 8, as the first commit's release statement)
            Assert.Equal(8L, Convert.ToInt64(Column("OrderStatus", key)));
            // and gives the seat back
            Assert.Equal(1L, Convert.ToInt64(Column("AvailableLicenses", key)));
            // A computer whose seat record the store refuses (an ID longer than its column) takes no seat and no key
            object free = Column("AvailableLicenses", key);
            string refused = await Post(client, "ActivateKeyEx", Activate(key, product).Replace("PC-" + product, new string('Z', 300)));
            Assert.Equal((false, free), (refused.Contains("<pckey>"), Column("AvailableLicenses", key)));
            // A revoked key is not activated
            string revoked = await Issue(client, product, 1);
            ServerDb.Scalar("UPDATE LicenseKeys SET Disabled=1 WHERE ActivationKey=@k", ("@k", revoked));
            Assert.DoesNotMatch("<pckey>[A-Z0-9]+</pckey>", await Post(client, "ActivateKeyEx", Activate(revoked, product)));
            // A key whose row holds no user group (NULL, as a restore of a row sent without it leaves) is activated
            // (the activation read it unguarded: 3000)
            string nogroup = await Issue(client, product, 3);
            ServerDb.Scalar("UPDATE LicenseKeys SET AffiliateID=NULL WHERE ActivationKey=@k", ("@k", nogroup));
            Assert.Matches("<pckey>[A-Z0-9]+</pckey>", await Post(client, "ActivateKeyEx", Activate(nogroup, product)));
        });

        // Job 2 from a client of another calendar (X-QLM-Culture ar-SA, Umm al-Qura, 1900-2077, which the server applies):
        // the validation's log line wrote the unset simulated date in that calendar, which cannot hold it, and every
        // activation was refused.
        [Fact]
        public async Task KeyIsActivatedForAClientOfAnotherCalendar() => await WithServer(async (client, product) =>
        {
            string key = await Issue(client, product, 1);
            client.DefaultRequestHeaders.Add("X-QLM-Culture", "ar-SA");
            Assert.Matches("<pckey>[A-Z0-9]+</pckey>", await Post(client, "ActivateKeyEx", Activate(key, product)));
            // Under Turkish rules (I is no capital of i) the computer IT-n named in other case is the same one
            client.DefaultRequestHeaders.Remove("X-QLM-Culture"); client.DefaultRequestHeaders.Add("X-QLM-Culture", "tr-TR");
            string it = await Issue(client, product, 1), pc = await Post(client, "ActivateKeyEx", Activate(it, product).Replace("PC-", "IT-"));
            Assert.Matches("<pckey>[A-Z0-9]+</pckey>", await Post(client, "ActivateKeyEx", Activate(it, product).Replace("PC-", "it-")));
            Assert.DoesNotContain("<error>", await Post(client, "ValidateLicenseKey", "{\"activationKey\":\"" + it + "\",\"computerKey\":\"" +
                System.Text.RegularExpressions.Regex.Match(pc, "<pckey>(\\w+)<").Groups[1].Value + "\",\"computerID\":\"it-" + product + "\",\"qlmVersion\":\"6.0.00\"}"));
            // A subscription date moved on the server reaches a client of another calendar (th-TH) as its new expiry
            client.DefaultRequestHeaders.Remove("X-QLM-Culture"); client.DefaultRequestHeaders.Add("X-QLM-Culture", "th-TH");
            ServerDb.Scalar("UPDATE LicenseKeys SET SubscriptionExpiryDate='2030-06-01' WHERE ActivationKey=@k", ("@k", it));
            Assert.Contains("<newExpiryDate>2030-06-01 00:00:00<", await Post(client, "ValidateLicenseKey", "{\"activationKey\":\"" + it + "\",\"computerKey\":\"" +
                System.Text.RegularExpressions.Regex.Match(pc, "<pckey>(\\w+)<").Groups[1].Value + "\",\"computerID\":\"it-" + product + "\",\"qlmVersion\":\"6.0.00\"}"));
        });

        // Job 6: an upgrade replaces the key by its new one (UpdateActivationKey's first value is the new activation key, its
        // last the old: the other copies of the adapter name them ActivationKey and Original_ActivationKey); the written SQL
        // set the new key as the row's computer key and left the old key standing.
        [Fact]
        public async Task UpgradeReplacesTheKey() => await WithServer(async (client, product) =>
        {
            string key = await Issue(client, product, 1);
            ServerDb.Scalar("UPDATE LicenseKeys SET AffiliateID='AFF1', Comment='before' WHERE ActivationKey=@k", ("@k", key));
            ServerDb.Scalar("UPDATE Products SET ProductProperties='<ProductProperties><Property ID=\"a1\" name=\"Tier\" category=\"Ed\" " +
                "defaultValue=\"b\" value=\"b\" type=\"string\" help=\"\" /></ProductProperties>' WHERE ID=@p", ("@p", product));
            QlmWebService.Global.RefreshProducts = true;

            string reply = await Upgrade(client, key, product);

            Assert.True(!reply.Contains("<error>"), reply);
            Assert.Null(Column("ActivationKey", key));
            object upgraded = ServerDb.Scalar("SELECT ActivationKey FROM LicenseKeys WHERE ProductID=@p", ("@p", product));
            Assert.NotEqual(key, upgraded);
            Assert.Contains(upgraded.ToString(), reply);
            // The key keeps its affiliate (the upgrade wrote the caller's empty one, not the row's it had kept)
            Assert.Equal("AFF1", Column("AffiliateID", upgraded.ToString()));
            // The history keeps the old key's record (it was copied from the upgraded row, after the update)
            Assert.Equal("before", ServerDb.Scalar("SELECT Comment FROM LicenseKeysHistory WHERE ActivationKey=@k", ("@k", key)));
            // and the product's properties (the upgrade encrypted its own property filter, which with encryptArgs
            // off became the row filter as sent: "Missing operand")
            Assert.Contains("Tier", Column("Properties", upgraded.ToString()).ToString());
            // An upgrade to another version (the product's 2.0 row added) writes that version
            ServerDb.Scalar("INSERT INTO Products (ID, ProductName, Major, Minor, GUID, `Key`, ReleaseDate, PuK, PrK) SELECT ID, ProductName, " +
                "'2', Minor, GUID, `Key`, ReleaseDate, PuK, PrK FROM Products WHERE ID=@p", ("@p", product));
            QlmWebService.Global.RefreshProducts = true;
            reply = await Upgrade(client, upgraded.ToString(), product, 2);
            Assert.True("2".Equals(ServerDb.Scalar("SELECT MajorVersion FROM LicenseKeys WHERE ProductID=@p", ("@p", product))), reply);
            // A key the upgrade's own check refuses (last characters changed: no product) is not upgraded (the
            // grace of an expired key was asked of non-evaluation keys, as a key the engine cannot read is)
            string old = await Issue(client, product, 1), bad = old[..^3] + "ZZZ";
            ServerDb.Scalar("UPDATE LicenseKeys SET ActivationKey=@b WHERE ActivationKey=@k", ("@b", bad), ("@k", old));
            Assert.Contains("<error>", await Upgrade(client, bad, product));
            // An upgrade closes the connection it opens (left to a collection, upgrades 8 at once were refused
            // "Too many connections")
            await ServerDb.AssertNoConnectionLeft(() => Upgrade(client, bad, product));
        });

        // Job 6: a reactivation on the key's computer hands back its computer key, counts no new activation and
        // writes the computer's new name.
        [Fact]
        public async Task ReactivationCountsNoActivation() => await WithServer(async (client, product) =>
        {
            string key = await Issue(client, product, 1);
            string computerKey = System.Text.RegularExpressions.Regex.Match(await Post(client, "ActivateKeyEx", Activate(key, product)), "<pckey>\\w+</pckey>").Value;

            string reply = await Post(client, "ReactivateLicenseEx2", Activate(key, product).Replace("box", "box2"));

            Assert.Contains(computerKey, reply);
            Assert.Equal(1, Convert.ToInt32(Column("ActivationCount", key)));
            Assert.Equal("box2", Column("ComputerName", key));
            // A key restored without its count (NULL) counts its activation, as the release counts a NULL one from 0 (it stayed 0)
            string restored = await Issue(client, product, 1);
            ServerDb.Scalar("UPDATE LicenseKeys SET ActivationCount=NULL WHERE ActivationKey=@k", ("@k", restored));
            await Post(client, "ActivateKeyEx", Activate(restored, product));
            Assert.Equal(1, Convert.ToInt32(Column("ActivationCount", restored)));
        });

        // Job 5: each release counts once (the release computes the row's count plus one and hands it on, as its
        // comment says: "a stored ReleaseCount of 4 ... become 5"); the written SQL added it to the stored count again.
        [Fact]
        public async Task EachReleaseCountsOnce() => await WithServer(async (client, product) =>
        {
            string key = await Issue(client, product, 1);
            string release = "{\"fieldName\":\"ActivationKey\",\"eFieldValue\":\"" + key + "\",\"computerID\":\"PC-" + product + "\"}";

            for (int i = 0; i < 2; i++)
            {
                Assert.Matches("<pckey>[A-Z0-9]+</pckey>", await Post(client, "ActivateKeyEx", Activate(key, product)));
                Assert.Equal("0", XDocument.Parse(await Post(client, "ReleaseKey", release)).Root.Element("result_code")?.Value);
            }

            Assert.Equal(2, Convert.ToInt32(Column("ReleaseCount", key)));
            // Its group allowing 2 reactivations, the next is refused naming that maximum (it named the group)
            ServerDb.Scalar("INSERT INTO Affiliates (AffiliateID, MaxActivationsPerKey) VALUES (@g, 2)", ("@g", "G" + key));
            ServerDb.Scalar("UPDATE LicenseKeys SET AffiliateID=@g WHERE ActivationKey=@k", ("@g", "G" + key), ("@k", key));
            try { Assert.Contains("maximum (2)", await Post(client, "ActivateKeyEx", Activate(key, product))); }
            finally { ServerDb.Scalar("DELETE FROM Affiliates WHERE AffiliateID=@g", ("@g", "G" + key)); }
            // Of 2 releases allowed, one computer released as IT-n/Ix, it-n/ix, IT-n/Ix counts once under Turkish rules
            client.DefaultRequestHeaders.Add("X-QLM-Culture", "tr-TR");
            string one = await Issue(client, product, 1), r = string.Empty;
            ServerDb.Scalar("UPDATE LicenseKeys SET MaxReleaseCount=2, MaxReleasePeriodInDays=9 WHERE ActivationKey=@k", ("@k", one));
            foreach (string id in new[] { "IT-", "it-", "IT-" })
                r = await Post(client, "ActivateKeyEx", Activate(one, product).Replace("PC-", id).Replace("box", id[0] + "x")) +
                    await Post(client, "ReleaseKey", release.Replace(key, one).Replace("PC-", id));
            Assert.DoesNotContain("<error>", r);
            // Of 3 allowed, releases on PC, PCB, PC (dates in that order, stored out of it as a restore appends
            // them) count 3 and the next is refused (they were counted in stored order: PC, PC, PCB gave 2)
            string two = await Issue(client, product, 1);
            ServerDb.Scalar("UPDATE LicenseKeys SET MaxReleaseCount=3, MaxReleasePeriodInDays=9 WHERE ActivationKey=@k", ("@k", two));
            ServerDb.Scalar("INSERT INTO LicenseKeysHistory (ActivationKey, ComputerID, ComputerName, ReleaseDate) VALUES (@k, @c, 'box', NOW() - " +
                "INTERVAL 1 DAY), (@k, @c, 'box', NOW() - INTERVAL 3 DAY), (@k, 'PCB', 'boxB', NOW() - INTERVAL 2 DAY)", ("@k", two), ("@c", "PC-" + product));
            await Post(client, "ActivateKeyEx", Activate(two, product));
            Assert.Contains("<errorCode>212</errorCode>", await Post(client, "ReleaseKey", release.Replace(key, two)));
        });

        // Job 5: a key of one seat released from its computer is activated on another (the release clears the computer's
        // key with its ID, as the first commit's copy of the adapter does); the written SQL left the old computer key on
        // the row, and the next activation checked it against the new computer and refused the key as not valid.
        [Fact]
        public async Task ReleasedKeyIsActivatedOnAnotherComputer() => await WithServer(async (client, product) =>
        {
            string key = await Issue(client, product, 1);
            Assert.Matches("<pckey>[A-Z0-9]+</pckey>", await Post(client, "ActivateKeyEx", Activate(key, product)));
            await Post(client, "ReleaseKey", "{\"fieldName\":\"ActivationKey\",\"eFieldValue\":\"" + key + "\",\"computerID\":\"PC-" + product + "\"}");

            string reply = await Post(client, "ActivateKeyEx", Activate(key, product).Replace("PC-", "PC2-"));

            Assert.Matches("<pckey>[A-Z0-9]+</pckey>", reply);
            Assert.Equal("PC2-" + product, Column("ComputerID", key));
        });

        // Job 6 (update a licence): a key of several seats cut to one takes its activation back from the activation log
        // onto the key row with the date it was activated (RestoreLicenseFromActivation hands "now" as the last access and
        // the logged date as the activation, the order the other copies of ActivateOneLicense(WithUserData) take them in);
        // the written adapter took the two in each other's place.
        [Fact]
        public async Task KeyCutToOneSeatKeepsItsActivationDate() => await WithServer(async (client, product) =>
        {
            string key = await Issue(client, product, 3);
            await Post(client, "ActivateKeyEx", Activate(key, product));
            ServerDb.Scalar("UPDATE ActivationLog SET ActivationDate='2020-01-02 03:04:05' WHERE ActivationKey=@k", ("@k", key));

            string reply = await Post(client, "UpdateLicenseInfo", "{\"eActivationKey\":\"" + key +
                "\",\"xmlData\":\"<x NumLicenses='1' />\",\"tableName\":\"LicenseKeys\",\"filter\":\"\",\"qlmVersion\":\"6.0.00\"}");

            Assert.True(!reply.Contains("<error>"), reply);
            Assert.Equal("PC-" + product, Column("ComputerID", key));
            Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5), Convert.ToDateTime(Column("ActivationDate", key)));
            ServerDb.Scalar("DELETE FROM ActivationLog WHERE ActivationKey=@k", ("@k", key));
            // A key whose row holds no user data and no user group (NULL) takes its activation back too (the
            // restore read both unguarded and threw: the key was left of one seat with its activation in the log)
            string cut = await Issue(client, product, 3);
            await Post(client, "ActivateKeyEx", Activate(cut, product));
            ServerDb.Scalar("UPDATE LicenseKeys SET UserData1=NULL, AffiliateID=NULL WHERE ActivationKey=@k", ("@k", cut));
            await Post(client, "UpdateLicenseInfo", "{\"eActivationKey\":\"" + cut +
                "\",\"xmlData\":\"<x NumLicenses='1' />\",\"tableName\":\"LicenseKeys\",\"filter\":\"\",\"qlmVersion\":\"6.0.00\"}");
            Assert.Equal("PC-" + product, Column("ComputerID", cut));
            // The key is not changed to another key's value given as a quoted literal (only N'..' was unquoted)
            string other = await Issue(client, product, 1);
            await Post(client, "UpdateLicenseInfo", "{\"eActivationKey\":\"" + key + "\",\"xmlData\":\"<x ActivationKey=\\\"'" + other +
                "'\\\" />\",\"tableName\":\"LicenseKeys\",\"filter\":\"\",\"qlmVersion\":\"6.0.00\"}");
            Assert.Equal(1L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM LicenseKeys WHERE ActivationKey=@k", ("@k", other))));
            // A permanent key made a subscription with no expiry date given keeps none (it got 0001-01-01, the
            // caller's mark of no date, and its activation was refused as expired on that date)
            ServerDb.Scalar("UPDATE LicenseKeys SET LicenseModel=1, SubscriptionExpiryDate=NULL WHERE ActivationKey=@k", ("@k", other));
            await Post(client, "UpdateLicenseInfo", "{\"eActivationKey\":\"" + other +
                "\",\"xmlData\":\"<x LicenseModel='3' />\",\"tableName\":\"LicenseKeys\",\"filter\":\"\"}");
            Assert.Equal(DBNull.Value, Column("SubscriptionExpiryDate", other));
        });
        // Job 6: an upgrade of a key of several seats clears its activations with the time of the change as the key's last
        // access (ClearActivation's date: LastAccessedDate in the other copies of the adapter); the written SQL stored it
        // as a release date of a key never released.
        [Fact]
        public async Task UpgradedSeatKeyIsNotReleased() => await WithServer(async (client, product) =>
        {
            string key = await Issue(client, product, 3);

            string reply = await Upgrade(client, key, product);

            Assert.True(!reply.Contains("<error>"), reply);
            Assert.Equal(DBNull.Value, ServerDb.Scalar("SELECT ReleaseDate FROM LicenseKeys WHERE ProductID=@p", ("@p", product)));
        });

        // Job 9: an uploaded user group keeps its reactivations per key and its default maintenance plan where the group's
        // reader takes them (DbFindAffiliate, AreDifferent: the columns MaxActivationsPerKey and DefaultMaintenancePlan, as
        // 009's copy of the adapter writes them); the written SQL stored them in columns that nothing reads.
        [Fact]
        public async Task UploadedUserGroupKeepsItsLimits()
        {
            ServerDb.LoadSchema();
            using var licence = ServerHost.KeepLicence(true);
            using var factory = ServerHost.Create("encryptArgs", "false", "enableUploadAffiliates", "true");
            using var client = factory.CreateClient();
            ZallaTra.ZallaTraFactory.Initialize("odbc");
            string group = "G91" + Guid.NewGuid().ToString("N").Substring(0, 8);
            DateTime started = DateTime.UtcNow.AddSeconds(-2);
            try
            {
                foreach (int limit in new[] { 2, 3 })
                {
                    string xml = "<affiliates><affiliate id='" + group + "' name='" + group + "' MaxActivationsPerKey='" + limit + "' DefaultMaintenancePlan='30' /></affiliates>";
                    string reply = await Post(client, "UploadAffiliates", "{\"eAffiliatesXml\":\"" + xml + "\",\"updatedUtcDate\":\"2026-01-01T00:00:00\"}");
                    Assert.True(!reply.Contains("<error>"), reply);
                    Assert.Equal(limit, Convert.ToInt32(ServerDb.Scalar("SELECT MaxActivationsPerKey FROM Affiliates WHERE AffiliateID=@g", ("@g", group))));
                    Assert.Equal(30, Convert.ToInt32(ServerDb.Scalar("SELECT DefaultMaintenancePlan FROM Affiliates WHERE AffiliateID=@g", ("@g", group))));
                }
                // GetServerInfo's dateLastAffiliatesUpdate: the upload stamps it, as the organisations' upload its own
                Assert.True(ServerDb.Scalar("SELECT MAX(LastAffiliatesUpdate) FROM DbInfo") is DateTime at && at > started, "LastAffiliatesUpdate");
                // The group's deletion sent again (the group gone) does not store it anew
                string deleted = "<affiliates><affiliate id='" + group + "' name='" + group + "' deleted='True' /></affiliates>";
                foreach (int pass in new[] { 1, 2 })
                {
                    await Post(client, "UploadAffiliates", "{\"eAffiliatesXml\":\"" + deleted + "\",\"updatedUtcDate\":\"2026-01-01T00:00:00\"}");
                    Assert.Equal(0L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM Affiliates WHERE AffiliateID=@g", ("@g", group))));
                }
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM Affiliates WHERE AffiliateID=@g", ("@g", group));
            }
        }
    }
}
