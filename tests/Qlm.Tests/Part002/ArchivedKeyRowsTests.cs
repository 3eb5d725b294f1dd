// Written for part 002: the rows that job 5's archive and unarchive leave, through the library's
// ArchiveLicenses/UnarchiveLicenses over REST against the licence server on a port (the library's and the server's
// argument encryption off), behind the server's licence check (the test's own Global.licenseValid).
using System;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using QlmLicenseLib;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class ArchivedKeyRowsTests
    {
        private const string Columns = "CONCAT_WS('|', ComputerKey, ComputerID, UserID, ProductID, MajorVersion, MinorVersion, OrderDate, " +
            "ActivationCount, NumLicenses, AvailableLicenses, ComputerName, SubscriptionExpiryDate, SubscriptionDuration, LicenseModel)";

        // An archived key comes back as it was archived: the archive copies the key row into LicenseKeysHistory under the
        // key row's column names (MigrateLicenseKey), the unarchive inserts it again from there (InsertLicenseKeyHistory);
        // the unarchive read columns of other names (Product, Version, LicensedVersions, ...) that the history table does
        // not hold, so the key came back without its product, computer, dates, seats and licence model.
        [Fact]
        public async Task UnarchivedKeyComesBackAsArchived() => await WithKey(async (url, http, license, product, key) =>
        {
            await Post(http, url + "/ActivateKeyEx", "{\"eActivationKey\":\"" + key + "\",\"pcid\":\"PC-" + product +
                "\",\"computerName\":\"box\",\"productID\":" + product + ",\"majorVersion\":1,\"minorVersion\":0,\"qlmVersion\":\"6.0.00\"}");
            // Released and activated elsewhere first, the release's history row is not the one restored
            // For an ar-SA client, the history row keeps the order status and computer type (a -1 was 0)
            ServerDb.Scalar("UPDATE LicenseKeys SET OrderStatus=-1, ComputerType=-1 WHERE ActivationKey=@k", ("@k", key));
            license.CultureName = "ar-SA";
            license.ReleaseLicense(url, key, "PC-" + product, out string released);
            Assert.Equal("-1|-1", ServerDb.Scalar("SELECT CONCAT(OrderStatus, '|', ComputerType) FROM LicenseKeysHistory " +
                "WHERE ActivationKey=@k", ("@k", key)));
            await Post(http, url + "/ActivateKeyEx", "{\"eActivationKey\":\"" + key + "\",\"pcid\":\"PC2-" + product +
                "\",\"computerName\":\"box\",\"productID\":" + product + ",\"majorVersion\":1,\"minorVersion\":0,\"qlmVersion\":\"6.0.00\"}");
            // A key with no expiry date comes back with none (it came back with 0001-01-01, the archive's mark, and
            // its activation was refused as expired on that date)
            ServerDb.Scalar("UPDATE LicenseKeys SET SubscriptionExpiryDate=NULL WHERE ActivationKey=@k", ("@k", key));
            object archived = ServerDb.Scalar("SELECT " + Columns + " FROM LicenseKeys WHERE ActivationKey=@k", ("@k", key));

            // Archived for a client of another calendar (ar-SA, Umm al-Qura, 1900-2077, which the server
            // applies), the key is archived (the archive's log line wrote the open date range in that calendar,
            // which cannot hold it).
            license.CultureName = "ar-SA";
            license.ArchiveLicenses(url, key, false, false, 0, DateTime.MinValue, DateTime.MaxValue, false, out string reply);
            Assert.Contains("<LICENSE_COUNT>1</LICENSE_COUNT>", reply);
            // the archive's removal of the live row is DeleteLicense's hidden SQL, which does not run here: done as it would
            ServerDb.Scalar("DELETE FROM LicenseKeys WHERE ActivationKey=@k", ("@k", key));
            license.UnarchiveLicenses(url, key, out reply);

            Assert.DoesNotContain("<error>", reply);
            Assert.Equal(archived, ServerDb.Scalar("SELECT " + Columns + " FROM LicenseKeys WHERE ActivationKey=@k", ("@k", key)));
        });

        // Archiving expired trials with expiredDays takes the keys expired at least that many days ago; the server moved
        // the date forward instead (now plus the days), so a key still valid for ten days was archived as expired.
        // Simulated: the reply counts the keys and nothing is archived; the order date is one no other test uses.
        [Fact]
        public async Task ExpiredDaysTakesKeysExpiredThatLongAgo() => await WithKey(async (url, http, license, product, key) =>
        {
            var ordered = new DateTime(2003, 2, 1, 12, 0, 0);
            // An expired subscription (model 3) is no trial (the written query took keys of any model).
            foreach (var (expiresInDays, model, count) in new[] { (10, 2, 0), (-40, 2, 1), (-40, 3, 0) })
            {
                ServerDb.Scalar("UPDATE LicenseKeys SET SubscriptionExpiryDate=@d, OrderDate=@o, LicenseModel=@m WHERE ActivationKey=@k",
                    ("@d", DateTime.Now.AddDays(expiresInDays)), ("@o", ordered), ("@m", model), ("@k", key));
                license.ArchiveLicenses(url, string.Empty, false, true, 30, ordered.AddHours(-1), ordered.AddHours(1), true, out string reply);
                Assert.Contains("<LICENSE_COUNT>" + count + "</LICENSE_COUNT>", reply);
            }
            // A key revoked by the library (Disabled -1, read as revoked) is a revoked key (the query took 1 only)
            license.RevokeLicense(url, key, true, out _);
            license.ArchiveLicenses(url, string.Empty, true, false, 0, ordered.AddHours(-1), ordered.AddHours(1), true, out string revoked);
            Assert.Contains("<LICENSE_COUNT>1</LICENSE_COUNT>", revoked);
            // A key of three seats is neither source's (009's commands 19 and 29 ask NumLicenses <= 1)
            ServerDb.Scalar("UPDATE LicenseKeys SET NumLicenses=3, LicenseModel=2 WHERE ActivationKey=@k", ("@k", key));
            license.ArchiveLicenses(url, string.Empty, true, true, 30, ordered.AddHours(-1), ordered.AddHours(1), true, out string seats);
            Assert.Contains("<LICENSE_COUNT>0</LICENSE_COUNT>", seats);
        });

        // A seat checked out for offline use is released again once its check-out has ended. The library's
        // cloud floating licence checks out until UtcNow plus the period and releases the seats whose offline expiry lies
        // before UtcNow; the server's release compared that expiry with local time, so on a machine eight hours west of
        // UTC a check-out that ended half an hour ago was refused as still running (east of UTC, one still running was
        // released).
        [Fact]
        public async Task SeatIsReleasedOnceItsOfflineCheckOutHasEnded() => await WithKey(async (url, http, license, product, key) =>
        {
            await Post(http, url + "/ActivateKeyEx", "{\"eActivationKey\":\"" + key + "\",\"pcid\":\"PC-" + product +
                "\",\"computerName\":\"box\",\"productID\":" + product + ",\"majorVersion\":1,\"minorVersion\":0,\"qlmVersion\":\"6.0.00\"}");
            // An activation again ends a running check-out (its release was refused till the check-out's end).
            Assert.True(license.CheckOutForOfflineUsage(url, key, "PC-" + product, DateTime.UtcNow.AddDays(1), out string checkedOut), checkedOut);
            await Post(http, url + "/ActivateKeyEx", "{\"eActivationKey\":\"" + key + "\",\"pcid\":\"PC-" + product +
                "\",\"computerName\":\"box\",\"productID\":" + product + ",\"majorVersion\":1,\"minorVersion\":0,\"qlmVersion\":\"6.0.00\"}");
            Assert.Equal(DBNull.Value, ServerDb.Scalar("SELECT OfflineExpiryDate FROM LicenseKeys WHERE ActivationKey=@k", ("@k", key)));
            Assert.True(license.CheckOutForOfflineUsage(url, key, "PC-" + product, DateTime.UtcNow.AddMinutes(-30), out checkedOut), checkedOut);
            try
            {
                object zones = typeof(TimeZoneInfo).GetField("s_cachedData", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                zones.GetType().GetField("_localTimeZone", BindingFlags.NonPublic | BindingFlags.Instance)
                    .SetValue(zones, TimeZoneInfo.CreateCustomTimeZone("UTC-8", TimeSpan.FromHours(-8), "UTC-8", "UTC-8"));
                license.ReleaseLicense(url, key, "PC-" + product, out string released);

                Assert.DoesNotContain("<error>", released);
                Assert.Equal(DBNull.Value, ServerDb.Scalar("SELECT ComputerID FROM LicenseKeys WHERE ActivationKey=@k", ("@k", key)));
            }
            finally
            {
                TimeZoneInfo.ClearCachedData();
            }
            // so does an upgrade's activation of the new key on that computer (009's command 1; its release was refused)
            await Post(http, url + "/ActivateKeyEx", "{\"eActivationKey\":\"" + key + "\",\"pcid\":\"PC-" + product +
                "\",\"computerName\":\"box\",\"productID\":" + product + ",\"majorVersion\":1,\"minorVersion\":0,\"qlmVersion\":\"6.0.00\"}");
            Assert.True(license.CheckOutForOfflineUsage(url, key, "PC-" + product, DateTime.UtcNow.AddDays(1), out checkedOut), checkedOut);
            await Post(http, url + "/UpgradeLicenseEx", "{\"eActivationKey\":\"" + key + "\",\"productID\":" + product +
                ",\"majorVersion\":1,\"minorVersion\":0,\"qlmVersion\":\"5.0.00\",\"expiryDuration\":-1,\"comment\":\"upgrade\"}");
            Assert.Equal(DBNull.Value, ServerDb.Scalar("SELECT OfflineExpiryDate FROM LicenseKeys WHERE ProductID=@p", ("@p", product)));
            // and a seat change's move of the activation back onto the key row, 3 seats to 1 (009's command 2)
            key = (string)ServerDb.Scalar("SELECT ActivationKey FROM LicenseKeys WHERE ProductID=@p", ("@p", product));
            Assert.True(license.CheckOutForOfflineUsage(url, key, "PC-" + product, DateTime.UtcNow.AddDays(1), out checkedOut), checkedOut);
            foreach (int seats in new[] { 3, 1 })
                await Post(http, url + "/UpdateLicenseInfo", "{\"eActivationKey\":\"" + key + "\",\"xmlData\":\"<x NumLicenses='" + seats +
                    "' />\",\"tableName\":\"LicenseKeys\",\"filter\":\"\",\"qlmVersion\":\"6.0.00\"}");
            Assert.Equal(DBNull.Value, ServerDb.Scalar("SELECT OfflineExpiryDate FROM LicenseKeys WHERE ProductID=@p", ("@p", product)));
            // Admin mode skips the running check-out for a one-seat key as for a seat of several (it was refused, 228)
            Assert.True(license.CheckOutForOfflineUsage(url, key, "PC-" + product, DateTime.UtcNow.AddDays(1), out checkedOut), checkedOut);
            license.ReleaseLicense(url, key, "PC-" + product, string.Empty, true, false, true, out string adminReleased);
            Assert.DoesNotContain("<error>", adminReleased);
        });

        /// <summary>The server on a port behind its licence check (the test's own call), a product and a key issued by its REST route.</summary>
        private static async Task WithKey(Func<string, HttpClient, QlmLicense, int, string, Task> body)
        {
            ServerDb.LoadSchema();
            using var licence = ServerHost.KeepLicence(true);
            using var factory = ServerHost.Listening(0, "encryptArgs", "false", "defaultQlmVersion", "6.0.00");
            ZallaTra.ZallaTraFactory.Initialize("odbc");
            string url = factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi";
            int product = RestRoutesTests.NewProduct();
            QlmWebService.Global.RefreshProducts = true;
            using var http = new HttpClient();
            var license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;
            string key = XDocument.Parse(await Post(http, url + "/IssueActivationKey", RestRoutesTests.IssueJson(product))).Root.Value.Trim();
            try
            {
                await body(url, http, license, product, key);
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM LicenseKeysHistory WHERE ActivationKey=@k; DELETE FROM LicenseKeys WHERE ActivationKey=@k OR ProductID=@p; " +
                    "DELETE FROM Products WHERE ID=@p", ("@k", key), ("@p", product));
                QlmWebService.Global.RefreshProducts = true;
            }
        }

        private static async Task<string> Post(HttpClient http, string url, string json) =>
            await (await http.PostAsync(url, new StringContent(json, Encoding.UTF8, "application/json"))).Content.ReadAsStringAsync();
    }
}
