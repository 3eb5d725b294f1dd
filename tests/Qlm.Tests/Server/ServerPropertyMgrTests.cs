using System;
using QlmServerHelper;
using QlmServerUtils;
using Xunit;

namespace Qlm.Tests.Server
{
    [Collection("ZallaTraEngine")]
    public class ServerPropertyMgrTests
    {
        // The server's settings store: a property changed through QlmServerPropertyMgr is written to MariaDB, recorded in
        // the audit trail, and read back from the database by another manager.
        [Fact]
        public void ServerPropertyIsWrittenAuditedAndReadBack()
        {
            ServerDb.LoadSchema(odbc: true);
            string category = "t" + Guid.NewGuid().ToString("N").Substring(0, 12);
            ServerDb.Scalar("INSERT INTO ServerProperties (Category, PropertyName, PropertyValue, PropertyType) VALUES (@c, 'smtpServer', 'old.example', 'string')",
                ("@c", category));
            string host = "mail." + category + ".local";
            var context = new QlmContext(ServerDb.OdbcConnectionString);

            var writer = new QlmServerPropertyMgr(context, "ek", "tester");
            Assert.True(writer.SetServerProperty(category, "smtpServer", host, out string error), error);

            var reader = new QlmServerPropertyMgr(context, "ek", "tester");
            Assert.Equal(host, reader.GetServerPropertyNow("tester", category, "smtpServer", "default"));
            Assert.Equal("default", reader.GetServerPropertyNow("tester", category, "noSuchProperty", "default"));
            Assert.True(reader.ServerPropertyExists(category, "smtpServer"));
            Assert.Equal(host, reader.GetServerProperty("tester", category, "smtpServer", "default"));
            Assert.Equal(1L, Convert.ToInt64(ServerDb.Scalar(
                "SELECT COUNT(*) FROM AuditTrail WHERE EventID = 322 AND EventDescription LIKE @d",
                ("@d", "%'smtpServer' changed from 'old.example' to '" + host + "'%"))));
        }
    }
}
