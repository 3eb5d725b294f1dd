// Written for part 002: job 12 (install analytics) as the client library reads the server's
// replies: QlmAnalytics (the library's argument encryption off, as the server's) against the licence server started on
// this machine, its own licence taken as valid by the test's call.
using System;
using QlmLicenseLib;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class AnalyticsRepliesTests
    {
        // The server's refusal of an install it does not hold reaches the caller as a failure with its message, and the
        // installs the server counts are handed to the caller: the replies stood under roots that QlmAnalytics.ParseResults
        // does not read (AnalyticsUpdateLastAccessedDate, AnalyticsRemoveInstall, AnalyticsDeleteInstall(s), QlmResult:
        // success with no message or warning; the lists' AnalyticsGetAllInstalls, AnalyticsInstallsPerDay,
        // AnalyticsUsersPerDay: no result the list reader took, so no list and no message).
        [Fact]
        public void UnknownInstallsFailAndTheInstallsAreListed()
        {
            ServerDb.LoadSchema(odbc: true);
            using var licence = ServerHost.KeepLicence(true);
            using var factory = ServerHost.Listening(0, "encryptArgs", "false");
            ZallaTra.ZallaTraFactory.Initialize("odbc");
            var license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;
            string url = license.DefaultWebServiceUrl = factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi";
            var analytics = new QlmAnalytics(license);
            string install = "NOINSTALL" + Random.Shared.Next(1000000), message = string.Empty;

            Assert.False(analytics.UpdateLastAccessedDate(install));
            ServerDb.Scalar("INSERT INTO AnalyticsInstalls (InstallID, InstalledDate) VALUES (@id, NOW())", ("@id", install + "K"));
            Assert.False(analytics.RemoveInstall(install, out message));
            Assert.Contains(install, message);
            // and no other install is marked removed
            Assert.Equal(DBNull.Value, ServerDb.Scalar("SELECT UninstallDate FROM AnalyticsInstalls WHERE InstallID=@id", ("@id", install + "K")));
            Assert.False(analytics.DeleteInstall(install, out message));
            Assert.False(string.IsNullOrWhiteSpace(message));
            Assert.False(analytics.ParseResults(license.AnalyticsDeleteInstalls(url, "1970-01-01 00:00"), null, ref message));
            var update = new AnalyticsInfo();
            analytics.ParseResults(license.AnalyticsUpdateInstallEx(url, install, "1.0", "os", "pc", "PC1", string.Empty,
                string.Empty, false, "product", 1, 0, null, null, null), update, ref message);
            Assert.False(string.IsNullOrEmpty(update.WarningMessage));
            Assert.NotNull(analytics.GetInstalls(string.Empty, out message));
            Assert.NotNull(analytics.GetInstallsByDay(string.Empty, "InstalledDate", out message));
            Assert.Null(analytics.GetUsersPerDay(string.Empty, "InstalledDate", out message));
            Assert.False(string.IsNullOrWhiteSpace(message));
            // Each change of an install's key keeps its previous values in the install's history (the second was refused)
            var http = new System.Net.Http.HttpClient();
            string form = url + "/AnalyticsAddInstallHttp?is_computerID=PC-H&is_computerName=box&is_productname=Demo&is_majorversion=1" +
                "&is_minorversion=0&is_swversion=1.0&is_pckey=C1&is_avkey=K1";
            string added = System.Xml.Linq.XDocument.Parse(http.GetStringAsync(form).Result).Root.Element("installid").Value;
            foreach (string key in new[] { "K2", "K3" })
                http.GetStringAsync(form.Replace("AddInstall", "UpdateInstall").Replace("K1", key) + "&is_installid=" + added).Wait();
            Assert.Equal(2L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM AnalyticsInstallsHistory WHERE InstallID=@id", ("@id", added))));

            // Analytics switched off by the admin (server property EnableAnalytics, SetServerProperties) refuses
            // the updates and deletes (the switch was read as a property "true" (or "EnableAnalytics") of a category EnableAnalytics).
            license.SetServerProperties(url, "<QlmLicense><Public><ServerProp Cat='' Name='EnableAnalytics' Val='false'/></Public></QlmLicense>", out _);
            analytics.RemoveInstall(install, out message);
            ServerDb.Scalar("INSERT INTO AnalyticsInstalls (InstallID, InstalledDate) VALUES (@id, '1971-01-01 10:00')", ("@id", install));
            analytics.DeleteInstall(install, out _);
            analytics.DeleteInstalls(new DateTime(1971, 1, 2), out _);
            object kept = ServerDb.Scalar("SELECT COUNT(*) FROM AnalyticsInstalls WHERE InstallID=@id", ("@id", install));
            string[] replies = { message, license.AnalyticsUpdateLastAccessedDate(url, install), new System.Net.Http.HttpClient()
                .GetStringAsync(url + "/AnalyticsRemoveInstallHttp?is_installid=" + install).Result };
            ServerDb.Scalar("DELETE FROM ServerProperties WHERE PropertyName='EnableAnalytics'");
            ServerDb.Scalar("DELETE FROM AnalyticsInstalls WHERE InstallID IN (@id, @k)", ("@id", install), ("@k", install + "K"));
            Assert.All(replies, r => Assert.Contains("QLMMessage_AnalyticsDisabled", r));
            Assert.Equal(1L, Convert.ToInt64(kept));
        }

        // The library's AnalyticsGetInfo gets the install recorded for a key and computer. The server read the
        // day counts IdleDays and DaysInstalled that its query did not give, so it stopped after the key and dates.
        [Fact]
        public void GetInfoAnswersTheInstallOfTheKeyAndComputer()
        {
            ServerDb.LoadSchema(odbc: true);
            using var licence = ServerHost.KeepLicence(true);
            using var factory = ServerHost.Listening(0, "encryptArgs", "false");
            ZallaTra.ZallaTraFactory.Initialize("odbc");
            var license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;
            license.DefaultWebServiceUrl = factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi";
            string install = "INFO" + Random.Shared.Next(1000000), key = "KEY" + install;
            ServerDb.Scalar("INSERT INTO AnalyticsInstalls (InstallID, ActivationKey, ComputerID, ComputerName, SoftwareVersion, InstalledDate, " +
                "LastAccessedDate) VALUES (@id, @k, 'PC-INFO', 'HOST-INFO', '2.5', NOW() - INTERVAL 9 DAY, NOW() - INTERVAL 2 DAY)", ("@id", install), ("@k", key));

            Assert.True(new QlmAnalytics(license).AnalyticsGetInfo(key, "PC-INFO", out AnalyticsInfo ai, out string message), message);
            Assert.Equal((install, "HOST-INFO", "2.5", 9), (ai.InstallID, ai.ComputerName, ai.SwVersion, ai.DaysInstalled));
            // and the idle days the server answers (the library's copy of the reply dropped them: -1).
            Assert.Equal(2, ai.IdleDays);
            // For a computer with no install the REST reply carries the server's message (left out, it read as success).
            Assert.False(new QlmAnalytics(license).AnalyticsGetInfo(key, "PC-NONE", out _, out message));
            Assert.Contains(key, message);
            // A computer whose ID differs by an accent only is not answered the other's install (MariaDB's collation).
            Assert.False(new QlmAnalytics(license).AnalyticsGetInfo(key, "PC-ÍNFO", out AnalyticsInfo other, out message), other.InstallID);
            // From a client of another calendar (ar-SA, Umm al-Qura, 1900-2077, which the server applies) the
            // install is read with its dates (the reply wrote the unset expiry and uninstall dates in that calendar, which cannot hold them: HTTP 500; and its
            // install and last-access dates in that calendar's years, which the library reads invariant).
            var dates = (ai.InstallDate, ai.LastAccessedDate);
            license.CultureName = "ar-SA";
            Assert.True(new QlmAnalytics(license).AnalyticsGetInfo(key, "PC-INFO", out ai, out message), message);
            Assert.Equal(dates, (ai.InstallDate, ai.LastAccessedDate));
            // An install the server's add stored for the key as the user has it (dashed; the add drops the
            // dashes) is found by that key
            license.AnalyticsAddInstallEx(license.DefaultWebServiceUrl, "2.5", "os", "HOST-D", "PC-DASH", key.Insert(5, "-"), "", false, "p", 1, 0, null, null, null);
            Assert.True(new QlmAnalytics(license).AnalyticsGetInfo(key.Insert(5, "-"), "PC-DASH", out ai, out message), message);
        }

        // The library's DeleteInstalls deletes the installs made before its date. It sends the date as
        // yyyy-MM-dd HH:mm (as every copy that names the format in plain text); the server parsed MM/dd/yyyy and answered
        // every dated call with a format error, deleting nothing.
        [Fact]
        public void DeleteInstallsDeletesTheInstallsBeforeItsDate()
        {
            ServerDb.LoadSchema(odbc: true);
            using var licence = ServerHost.KeepLicence(true);
            using var factory = ServerHost.Listening(0, "encryptArgs", "false");
            ZallaTra.ZallaTraFactory.Initialize("odbc");
            var license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;
            license.DefaultWebServiceUrl = factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi";
            string install = "OLDINSTALL" + Random.Shared.Next(1000000);
            ServerDb.Scalar("INSERT INTO AnalyticsInstalls (InstallID, InstalledDate) VALUES (@id, '1971-01-01 10:00')", ("@id", install));

            Assert.True(new QlmAnalytics(license).DeleteInstalls(new DateTime(1971, 1, 2), out string message), message);
            Assert.Equal(0L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM AnalyticsInstalls WHERE InstallID=@id", ("@id", install))));
        }

        // The server's licence refusal reaches the caller of the analytics calls (and of SubscribeToMailList): they
        // returned on it with nothing written, so the library read an empty reply as done (a delete that deleted nothing,
        // the lists without their message), as UpdateProductLatestVersionInformation also did.
        [Fact]
        public void CallsRefusedByTheServersLicenceFail()
        {
            ServerDb.LoadSchema(odbc: true);
            using var licence = ServerHost.KeepLicence();
            ServerHost.RefuseLicence();
            using var factory = ServerHost.Listening(0, "encryptArgs", "false");
            ZallaTra.ZallaTraFactory.Initialize("odbc");
            var license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;
            string url = license.DefaultWebServiceUrl = factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi";
            var analytics = new QlmAnalytics(license);
            string install = "REFUSED" + Random.Shared.Next(1000000), message = string.Empty;
            ServerDb.Scalar("INSERT INTO AnalyticsInstalls (InstallID, InstalledDate) VALUES (@id, '1971-01-01 10:00')", ("@id", install));

            Assert.False(analytics.UpdateLastAccessedDate(install));
            Assert.False(analytics.DeleteInstall(install, out message));
            Assert.False(analytics.RemoveInstall(install, out message));
            Assert.False(analytics.DeleteInstalls(new DateTime(1971, 1, 2), out message));
            Assert.Equal(1L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM AnalyticsInstalls WHERE InstallID=@id", ("@id", install))));
            analytics.GetInstalls(string.Empty, out message);
            Assert.Contains("not valid (test)", message);
            analytics.GetInstallsByDay(string.Empty, "InstalledDate", out message);
            Assert.Contains("not valid (test)", message);
            analytics.GetUsersPerDay(string.Empty, "InstalledDate", out message);
            Assert.Contains("not valid (test)", message);
            Assert.False(license.SubscribeToMailList(url, "refused@example.test", false, out message));

            // A front's failure text holding '&' (a 502 page) reaches the caller: the library's own error reply
            // (QlmAnalytics.ConstructErrorResponse) wrote it unescaped, so its reader gave "Error parsing results".
            int port = OnThisMachine.FreePort();
            using var front = new System.Net.HttpListener();
            front.Prefixes.Add($"http://127.0.0.1:{port}/");
            front.Start();
            _ = System.Threading.Tasks.Task.Run(() => { while (true) { var c = front.GetContext(); c.Response.StatusCode = 502;
                byte[] page = System.Text.Encoding.UTF8.GetBytes("Gateway & proxy error"); c.Response.OutputStream.Write(page, 0, page.Length); c.Response.Close(); } });
            license.DefaultWebServiceUrl = $"http://127.0.0.1:{port}/api/v1/QlmApi";
            Assert.False(analytics.DeleteInstall(install, out message));
            Assert.Contains("Gateway & proxy error", message);
        }
    }
}
