// Written for part 002: REST AnalyticsGetInstallsByDay through the host, behind the server's licence check.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class AnalyticsInstallsByDayTests
    {
        // Job 12: the installs counted by their install date, from the view vw_qlm_analytics (no schema held it: the
        // reply was the SQL error "doesn't exist").
        [Fact]
        public async Task InstallsAreCountedFromTheAnalyticsView()
        {
            ServerDb.LoadSchema();
            string product = "ByDay" + Guid.NewGuid().ToString("N").Substring(0, 12);
            for (int i = 0; i < 2; i++)
                ServerDb.Scalar("INSERT INTO AnalyticsInstalls (InstallID, ProductName, InstalledDate) VALUES (@id, @p, '2026-03-04')",
                    ("@id", Guid.NewGuid().ToString()), ("@p", product));
            using var licence = ServerHost.KeepLicence(true);
            try
            {
                using var factory = ServerHost.Create("encryptArgs", "false");
                using var client = factory.CreateClient();
                ZallaTra.ZallaTraFactory.Initialize("odbc");
                string reply = await (await client.PostAsync("/api/v1/QlmApi/AnalyticsGetInstallsByDay", new StringContent(
                    "{\"eFilter\":\"ProductName = '" + product + "'\",\"dateField\":\"InstalledDate\"}", Encoding.UTF8, "application/json")))
                    .Content.ReadAsStringAsync();
                Assert.DoesNotContain("<error>", reply);
                Assert.Matches("CountInstalls(>|&gt;)2(<|&lt;)", reply);
                // With the dates rewritten (processDateInGetDataSet) the data set keeps its schema's xs: names; without
                // them the library's reader refused it ("cannot be the child table to itself") and the caller got no installs
                using var dated = ServerHost.Create("encryptArgs", "false", "processDateInGetDataSet", "true");
                reply = await (await dated.CreateClient().PostAsync("/api/v1/QlmApi/AnalyticsGetInstallsByDay", new StringContent("{\"eFilter\":\"ProductName = '" +
                    product + "'\",\"dateField\":\"InstalledDate\"}", Encoding.UTF8, "application/json"))).Content.ReadAsStringAsync();
                string dataSet = string.Empty;
                QlmLicenseLib.QlmLicenseWebServiceExtensions.ParseDataSetResponse(reply, ref dataSet, out _);
                Assert.Equal(2L, Convert.ToInt64(QlmLicenseLib.QlmXmlUtils.LoadDataSetFromXml(dataSet).Tables[0].Rows[0]["CountInstalls"]));
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM AnalyticsInstalls WHERE ProductName=@p", ("@p", product));
            }
        }

        // The installs of two days of one year are counted per day (they were grouped by year: one row of 3).
        [Fact]
        public async Task InstallsAreCountedPerDay()
        {
            ServerDb.LoadSchema();
            string product = "PerDay" + Guid.NewGuid().ToString("N").Substring(0, 12);
            foreach (string day in new[] { "2026-03-04", "2026-03-04", "2026-03-05" })
                ServerDb.Scalar("INSERT INTO AnalyticsInstalls (InstallID, ProductName, InstalledDate) VALUES (@id, @p, @d)",
                    ("@id", Guid.NewGuid().ToString()), ("@p", product), ("@d", day));
            using var licence = ServerHost.KeepLicence(true);
            try
            {
                using var factory = ServerHost.Create("encryptArgs", "false", "processDateInGetDataSet", "true");
                ZallaTra.ZallaTraFactory.Initialize("odbc");
                string reply = await (await factory.CreateClient().PostAsync("/api/v1/QlmApi/AnalyticsGetInstallsByDay", new StringContent("{\"eFilter\":\"ProductName = '" +
                    product + "'\",\"dateField\":\"InstalledDate\"}", Encoding.UTF8, "application/json"))).Content.ReadAsStringAsync();
                string dataSet = string.Empty;
                QlmLicenseLib.QlmLicenseWebServiceExtensions.ParseDataSetResponse(reply, ref dataSet, out _);
                var rows = QlmLicenseLib.QlmXmlUtils.LoadDataSetFromXml(dataSet).Tables[0].Rows;
                Assert.Equal(2, rows.Count);
                Assert.Equal(2L, Convert.ToInt64(rows[0]["CountInstalls"]));
                Assert.Equal(1L, Convert.ToInt64(rows[1]["CountInstalls"]));
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM AnalyticsInstalls WHERE ProductName=@p", ("@p", product));
            }
        }
    }
}
