// Written for part 002: REST SetServerProperty through the host, behind the server's licence check.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class SetServerPropertyTests
    {
        // The server takes an UPDATE's row count as SQL Server gives it (rows matched): setting a property to the value
        // it holds is a success. MariaDB's ODBC driver counts changed rows unless its connection string asks for found
        // rows (Option=2), and answered "update failed".
        [Fact]
        public async Task SettingAPropertyToItsValueSucceeds()
        {
            ServerDb.LoadSchema(odbc: true);
            string name = "same" + Guid.NewGuid().ToString("N").Substring(0, 12);
            ServerDb.SetProperty("tests", name, "true");
            using var licence = ServerHost.KeepLicence(true);
            try
            {
                using var factory = ServerHost.Create("encryptArgs", "false");
                using var client = factory.CreateClient();
                string reply = await (await client.PostAsync("/api/v1/QlmApi/SetServerProperty", new StringContent(
                    "{\"ePropertyName\":\"" + name + "\",\"propertyCategory\":\"tests\",\"value\":\"true\"}", Encoding.UTF8, "application/json")))
                    .Content.ReadAsStringAsync();
                Assert.DoesNotContain("<error", reply);

                // Read back under the new argument encryption as the library sends it (BuildEncryptedArgs'
                // GetResource_New of "name!ticks"); the written IsCrypt.Decrypt_New read another scheme and refused it.
                using (var encrypting = ServerHost.Create("encryptArgs", "true", "useNewEncryption", "true", "communicationEncryptionKey", "k23"))
                {
                    string arg = QlmLicenseLib.IsLangResource.GetResource_New(name + "!" + DateTime.UtcNow.Ticks, "k23");
                    reply = await (await encrypting.CreateClient().PostAsync("/api/v1/QlmApi/GetServerProperty", new StringContent(
                        "{\"eProperty\":\"" + arg + "\"}", Encoding.UTF8, "application/json"))).Content.ReadAsStringAsync();
                    Assert.Contains("<Value>true</Value>", reply);
                    // An argument holding '!' (the separator before the ticks) is read whole (it was cut at its first '!' and refused)
                    ServerDb.SetProperty("tests", name + "!x", "true");
                    arg = QlmLicenseLib.IsLangResource.GetResource_New(name + "!x!" + DateTime.UtcNow.Ticks, "k23");
                    reply = await (await encrypting.CreateClient().PostAsync("/api/v1/QlmApi/GetServerProperty", new StringContent(
                        "{\"eProperty\":\"" + arg + "\"}", Encoding.UTF8, "application/json"))).Content.ReadAsStringAsync();
                    ServerDb.Scalar("DELETE FROM ServerProperties WHERE Category = 'tests' AND PropertyName = @n", ("@n", name + "!x"));
                    Assert.Contains("<Value>true</Value>", reply);
                }

                // The new value is in effect at once: the blocked computer IDs (hidden names: the stand-in's
                // numbers), read from the cached properties, refuse the computer now named (the cache kept the old list).
                ServerDb.SetProperty("69066", "79729", "PC-OLD");
                QlmWebService.Global.RefreshServerProperties = true;
                string activate = "{\"eActivationKey\":\"X\",\"pcid\":\"PC-NEW\",\"computerName\":\"box\"}";
                await client.PostAsync("/api/v1/QlmApi/ActivateKeyEx", new StringContent(activate, Encoding.UTF8, "application/json"));
                await client.PostAsync("/api/v1/QlmApi/SetServerProperty", new StringContent(
                    "{\"ePropertyName\":\"79729\",\"propertyCategory\":\"69066\",\"value\":\"PC-NEW\"}", Encoding.UTF8, "application/json"));
                reply = await (await client.PostAsync("/api/v1/QlmApi/ActivateKeyEx", new StringContent(activate, Encoding.UTF8, "application/json")))
                    .Content.ReadAsStringAsync();
                Assert.Contains("<errorCode>9</errorCode>", reply);
                // A value set just before the database is out of reach of the properties' load is in effect
                // once it is back (the failed load kept the old list and dropped the refresh)
                var reach = new QlmServerHelper.QlmContext(ServerDb.OdbcConnectionString);
                QlmWebService.Global.serverPropertyMgr = new QlmServerUtils.QlmServerPropertyMgr(reach, string.Empty);
                await client.PostAsync("/api/v1/QlmApi/SetServerProperty", new StringContent(
                    "{\"ePropertyName\":\"79729\",\"propertyCategory\":\"69066\",\"value\":\"PC-LATER\"}", Encoding.UTF8, "application/json"));
                reach.ConnectionString = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=1";
                activate = activate.Replace("PC-NEW", "PC-LATER");
                await client.PostAsync("/api/v1/QlmApi/ActivateKeyEx", new StringContent(activate, Encoding.UTF8, "application/json"));
                reach.ConnectionString = ServerDb.OdbcConnectionString;
                reply = await (await client.PostAsync("/api/v1/QlmApi/ActivateKeyEx", new StringContent(activate, Encoding.UTF8, "application/json")))
                    .Content.ReadAsStringAsync();
                Assert.Contains("<errorCode>9</errorCode>", reply);
            }
            finally
            {
                QlmWebService.Global.serverPropertyMgr = null;
                ServerDb.Scalar("DELETE FROM ServerProperties WHERE Category IN ('tests', '69066') AND PropertyName IN (@n, '79729')", ("@n", name));
            }
        }

        // A list setting of the installed server (appsettings: "bannedEmailProviders": [ ... ]) is what the server
        // answers when no server property overrides it. The settings took a key as set only when it held a plain
        // value, which a list never does, so every configured list (e-mail providers, sharedFields ...) was ignored.
        [Fact]
        public async Task InstalledListSettingIsAnswered()
        {
            using var factory = ServerHost.Create("encryptArgs", "false", "bannedEmailProviders:0", "@banned-list.example");
            using var client = factory.CreateClient();

            string reply = await (await client.PostAsync("/api/v1/QlmApi/GetBannedEmailProviders",
                new StringContent("{}", Encoding.UTF8, "application/json"))).Content.ReadAsStringAsync();

            Assert.Contains("@banned-list.example", reply);

            // The admin's lists (SetServerProperties) are answered in their place, and the backup switched off hands
            // out no data set (each was read as a category of its name with the default as the property: never found).
            ServerDb.LoadSchema(odbc: true);
            using var licence = ServerHost.KeepLicence(true);
            await client.PostAsync("/api/v1/QlmApi/SetServerProperties", new StringContent("{\"ePropertiesXml\":\"<QlmLicense><Public>" +
                "<ServerProp Cat='' Name='bannedEmailProviders' Val='@b.example'/><ServerProp Cat='' Name='genericEmailProviders' Val='@g.example'/>" +
                "<ServerProp Cat='' Name='dataTransferLocally' Val='false'/>" +
                "</Public></QlmLicense>\"}", Encoding.UTF8, "application/json"));
            foreach (string list in new[] { "Banned", "Generic" })
                reply += await (await client.PostAsync("/api/v1/QlmApi/Get" + list + "EmailProviders",
                    new StringContent("{}", Encoding.UTF8, "application/json"))).Content.ReadAsStringAsync();
            string backup = await (await client.PostAsync("/api/v1/QlmApi/GetTableDataForBackup",
                new StringContent("{\"eTable\":\"Customers\",\"filter\":\"\",\"maxRecords\":-1}", Encoding.UTF8, "application/json"))).Content.ReadAsStringAsync();
            // A changed value's audit row names the property and both values (it held its constant's name alone).
            string changed = "@c" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".example";
            await client.PostAsync("/api/v1/QlmApi/SetServerProperties", new StringContent("{\"ePropertiesXml\":\"<QlmLicense><Public>" +
                "<ServerProp Cat='' Name='bannedEmailProviders' Val='" + changed + "'/></Public></QlmLicense>\"}", Encoding.UTF8, "application/json"));
            object audited = ServerDb.Scalar("SELECT COUNT(*) FROM AuditTrail WHERE EventDescription LIKE @d", ("@d", "%'bannedEmailProviders' changed from '@b.example' to '" + changed + "'%"));
            // The same value sent again writes no row; a password's row names it without its values
            foreach (string value in new[] { changed + "'/><ServerProp Cat='' Name='PWD' Val='pw1", changed + "'/><ServerProp Cat='' Name='PWD' Val='pw2" })
                await client.PostAsync("/api/v1/QlmApi/SetServerProperties", new StringContent("{\"ePropertiesXml\":\"<QlmLicense><Public>" +
                    "<ServerProp Cat='' Name='bannedEmailProviders' Val='" + value + "'/></Public></QlmLicense>\"}", Encoding.UTF8, "application/json"));
            Assert.Equal("'PWD' changed", Convert.ToString(ServerDb.Scalar("SELECT GROUP_CONCAT(EventDescription) FROM AuditTrail WHERE ID > " +
                "(SELECT MIN(ID) FROM AuditTrail WHERE EventDescription LIKE @d)", ("@d", "%to '" + changed + "'%"))).Trim());
            // A stored plain property sent again as a password (Type ENCPASS) is read back as sent (it was encrypted
            // by the sent type while its row kept its own, so every reader answered the cipher text)
            ServerDb.Scalar("INSERT INTO ServerProperties (Category, PropertyName, PropertyValue, PropertyType) VALUES ('', 'note49', 'old', 'STRING')");
            await client.PostAsync("/api/v1/QlmApi/SetServerProperties", new StringContent("{\"ePropertiesXml\":\"<QlmLicense><Public>" +
                "<ServerProp Cat='' Name='note49' Val='new49' Type='ENCPASS'/></Public></QlmLicense>\"}", Encoding.UTF8, "application/json"));
            string note = await (await client.PostAsync("/api/v1/QlmApi/GetServerProperty", new StringContent("{\"eProperty\":\"note49\"}",
                Encoding.UTF8, "application/json"))).Content.ReadAsStringAsync();
            ServerDb.Scalar("DELETE FROM ServerProperties WHERE PropertyName IN ('bannedEmailProviders', 'genericEmailProviders', 'dataTransferLocally', 'PWD', 'note49')");
            Assert.Contains("<Value>new49</Value>", note);
            Assert.Contains("Application error", backup);
            Assert.Contains("@b.example", reply);
            Assert.Contains("@g.example", reply);
            Assert.Equal(1L, audited);
        }
    }
}
