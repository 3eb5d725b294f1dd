using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class ReleaseLicenseHttpTests
    {
        // Job 5 through ReleaseLicenseHttp: the release is made through the server's default e-commerce extension (the
        // defaultVendor setting naming an enabled CommerceProviders row; the built-in QlmAuthenticationProvider here,
        // with no credentials); the extension loads, and the release reaches the server's own licence check and, past
        // it, the release step.
        [Fact]
        public async Task ReleaseGoesThroughTheDefaultExtensionToTheLicenceCheck()
        {
            ServerDb.LoadSchema();
            string vendor = "QlmAuthenticationProvider-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            ServerDb.Scalar("INSERT INTO CommerceProviders (Name, Enabled, PwdEncrypted) VALUES (@n, 1, 0)", ("@n", vendor));
            using var licence = ServerHost.KeepLicence();
            try
            {
                using var factory = ServerHost.Create("defaultVendor", vendor);
                using var client = factory.CreateClient();
                ServerHost.RefuseLicence();

                string refused = await client.GetStringAsync("/ReleaseLicenseHttp?is_avkey=ABC&is_pcid=PC1");

                Assert.DoesNotContain("is not loaded", refused);
                Assert.Contains("<error>The license of the license server is not valid (test).</error>", refused);

                QlmWebService.Global.licenseValid = true;
                string passed = await client.GetStringAsync("/ReleaseLicenseHttp?is_avkey=ABC&is_pcid=PC1");
                // Past the check the release step answers itself (it names the key's field by a hidden value, which the
                // release does not take: "OnlyEkeySupported").
                Assert.DoesNotContain("not valid (test)", passed);
                Assert.Contains("<ZenvoTor><error>", passed);
                // The key request's plan in capitals (data_string=MAINTENANCE_PLAN=12) gives its plan under tr-TR too
                var http = new DefaultHttpContext();
                http.Request.QueryString = new QueryString("?data_string=MAINTENANCE_PLAN=12");
                var culture = System.Globalization.CultureInfo.CurrentCulture;
                System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("tr-TR");
                try { Assert.Equal(12, new Brilanor.QlmAuthenticationProvider(new QlmServerHelper.QlmContext(ServerDb.OdbcConnectionString), http).MaintenancePlan); }
                finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM CommerceProviders WHERE Name=@n", ("@n", vendor));
            }
        }

        // GetLicensesHttp (REST route) on an error: the handler writes its error reply to the response itself, then hands
        // the same text back; the route answered it again on the started response, and the reply broke off ("Error
        // while copying content to a stream"). Here the server asks for SSL, which a plain request lacks.
        [Fact]
        public async Task GetLicensesHttpAnswersItsErrorOnce()
        {
            using var factory = ServerHost.Create();
            using var client = factory.CreateClient();

            string reply = await client.GetStringAsync("/api/v1/QlmApi/GetLicensesHttp");

            Assert.Contains("This operation requires ssl.", reply);
        }

        // The link that turns off a key's maintenance plan notices (the legacy root route): the service clears the
        // flag and writes its message; the route then answered Ok("") on the started response, and the reply broke
        // off ("Error while copying content to a stream").
        [Fact]
        public async Task MaintenancePlanNoticesAreTurnedOffWithAnAnswer()
        {
            ServerDb.LoadSchema();
            string key = "DMPN" + Guid.NewGuid().ToString("N").Substring(0, 12).ToUpperInvariant();
            ServerDb.Scalar("INSERT INTO LicenseKeys (ActivationKey, ProductID, MaintenancePlanNotification) VALUES (@k, 0, 1)", ("@k", key));
            try
            {
                using var factory = ServerHost.Create();
                using var client = factory.CreateClient();

                string reply = await client.GetStringAsync("/DisableMaintenancePlanNotificationHttp?activationKey=" + key);

                Assert.Contains("Success", reply);
                Assert.False(Convert.ToBoolean(ServerDb.Scalar("SELECT MaintenancePlanNotification FROM LicenseKeys WHERE ActivationKey=@k", ("@k", key))));
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM LicenseKeys WHERE ActivationKey=@k", ("@k", key));
            }
        }

        // Job 4 through the SOAP host's plain HTTP route GetActivationLogHttp: the service writes its reply itself only
        // when extended data is asked for, and otherwise hands it back (the REST route answers it); the route dropped it
        // and answered an empty body. Its XML form answers GetDataSetEx's error, not a failed read as
        // an empty list (here every read fails: the query's SQL is a hidden string, whose stand-in is its key).
        [Fact]
        public async Task GetActivationLogHttpAnswersItsReply()
        {
            ServerDb.LoadSchema();
            string vendor = "QlmAuthenticationProvider-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            ServerDb.Scalar("INSERT INTO CommerceProviders (Name, Enabled, PwdEncrypted) VALUES (@n, 1, 0)", ("@n", vendor));
            using var licence = ServerHost.KeepLicence(true);
            try
            {
                using var factory = ServerHost.Create("defaultVendor", vendor, "encryptArgs", "false", "getActivationLogHttpRequiresStrictAuthentication", "false");
                using var client = factory.CreateClient();

                string reply = await client.GetStringAsync("/GetActivationLogHttp?filter=*");

                Assert.Contains("recordCount", reply);
                Assert.Contains("LicenseServiceError.ERR", reply);
                // The format named in capitals is read from a client under Turkish rules (I is no capital of i)
                client.DefaultRequestHeaders.Add("X-QLM-Culture", "tr-TR");
                foreach (string format in new[] { "XML", "JSON" })
                    Assert.True((await client.GetStringAsync("/GetActivationLogHttp?filter=*&format=APPLICATION/" + format)).Length > 0, format);
                // and, logging all, masks the password named in capitals in the logged query
                object level = ServerDb.Scalar("SELECT LoggingLevel FROM DbInfo WHERE ID = 0");
                ServerDb.Scalar("UPDATE DbInfo SET LoggingLevel = 255 WHERE ID = 0"); QlmWebService.Global.RefreshLoggingLevel = true;
                await client.GetStringAsync("/GetActivationLogHttp?filter=*&IS_PASSWORD=pw" + vendor);
                // and logs a form's fields, the password masked (it logged the header names, with empty values)
                await client.PostAsync("/GetActivationLogHttp", new StringContent("filter=f" + vendor + "&is_password=pw" + vendor, Encoding.UTF8, "application/x-www-form-urlencoded"));
                ServerDb.Scalar("UPDATE DbInfo SET LoggingLevel = @l WHERE ID = 0", ("@l", level)); QlmWebService.Global.RefreshLoggingLevel = true;
                Assert.Null(ServerDb.Scalar("SELECT ID FROM EventLog WHERE Details LIKE @d", ("@d", "%pw" + vendor + "%")));
                Assert.NotNull(ServerDb.Scalar("SELECT ID FROM EventLog WHERE EventID = 999 AND Details = @d", ("@d", "filter=f" + vendor)));
                // so does the server on Kestrel, which refused the error's line breaks as an Error header (empty reply)
                using var kestrel = ServerHost.Listening(0, "defaultVendor", vendor, "encryptArgs", "false", "getActivationLogHttpRequiresStrictAuthentication", "false");
                Assert.Contains("LicenseServiceError.ERR", await new System.Net.Http.HttpClient().GetStringAsync(kestrel.ClientOptions.BaseAddress + "GetActivationLogHttp?filter=*"));
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM CommerceProviders WHERE Name=@n", ("@n", vendor));
            }
        }

        // The twins of the case above: the XML forms of RetrieveActivationKeyHttp (on by its server property) and
        // GetLicensesHttp (on by UseSsl) answer GetDataSetEx's error, not a failed read (here every read) as
        // an empty body or an empty list. Both read the extension's password from the request.
        [Theory]
        [InlineData("AllowRetrieveActivationKeyApi", "/api/v1/QlmApi/RetrieveActivationKeyHttp?GUID=abc&")]
        [InlineData("UseSsl", "/GetLicensesHttp?")]
        public async Task XmlFormsAnswerAFailedRead(string property, string route)
        {
            ServerDb.LoadSchema();
            string vendor = "QlmAuthenticationProvider-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            ServerDb.Scalar("INSERT INTO CommerceProviders (Name, Enabled, PwdEncrypted, Pwd) VALUES (@n, 1, 0, 'pw14')", ("@n", vendor));
            ServerDb.SetProperty("", property, "true");
            using var licence = ServerHost.KeepLicence(true);
            try
            {
                using var factory = ServerHost.Create("defaultVendor", vendor, "encryptArgs", "false", "getLicensesHttpRequiresStrictAuthentication", "false");
                using var client = factory.CreateClient();

                string reply = await client.GetStringAsync(route + QlmStrings.passwordStringPurchaseOrder + "=pw14");

                Assert.Contains("LicenseServiceError.ERR", reply);
                // so is the same request forwarded by Cloudflare (its header; GetLicensesHttp refused it, with no error)
                client.DefaultRequestHeaders.Add("CF-Connecting-IP", "192.0.2.7");
                Assert.Contains("LicenseServiceError.ERR", await client.GetStringAsync(route + QlmStrings.passwordStringPurchaseOrder + "=pw14"));
                // so does a password holding '&' (the stored one was HTML-encoded, the request's not: refused)
                ServerDb.Scalar("UPDATE CommerceProviders SET Pwd='p&14' WHERE Name=@n", ("@n", vendor));
                Assert.Contains("LicenseServiceError.ERR", await client.GetStringAsync(route + QlmStrings.passwordStringPurchaseOrder + "=p%2614"));
                // GetLicensesHttp's error holding '&' (MaximumRecords "1&2", echoed) goes into <error> escaped (unescaped: unreadable XML)
                if (property == "UseSsl")
                    Assert.Contains("'1&2'", QlmServerHelper.QlmResponseBuilder.ParseResponse(await client.GetStringAsync(
                        route + "MaximumRecords=1%262&" + QlmStrings.passwordStringPurchaseOrder + "=p%2614")).Metadata.Error);
                // A form POST signed by TorbeRel (v3) is taken (the form read first left its signature an empty body: refused)
                if (property == "UseSsl")
                {
                    ServerDb.Scalar("INSERT INTO CommerceProviders (Name, Enabled, PwdEncrypted, SharedKey) VALUES ('torberel', 1, 0, 'sk')");
                    string ts = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString(), url = "http://localhost/GetLicensesHttp?a=1";
                    var signed = new HttpRequestMessage(HttpMethod.Post, url) { Content = new StringContent("b=2", null, "application/x-www-form-urlencoded") };
                    signed.Headers.Add("User-Agent", "TorbeRel"); signed.Headers.Add("X-TorbeRel-Request-Timestamp", ts);
                    signed.Headers.Add("X-TorbeRel-Signature-v3", Convert.ToBase64String(HMACSHA256.HashData("sk"u8, Encoding.UTF8.GetBytes("POST" + url + "b=2" + ts))));
                    Assert.DoesNotContain("signature validation failed", await (await client.SendAsync(signed)).Content.ReadAsStringAsync());
                }
                // so does an allowed caller on a dual-mode socket (its address read as ::ffff:192.0.2.7: refused)
                ServerDb.SetProperty("", "IpAddressesAllowedToGetActivationKey", "192.0.2.7");
                QlmWebService.Global.RefreshServerProperties = true;
                var mapped = await factory.Server.SendAsync(c => { c.Connection.RemoteIpAddress = IPAddress.Parse("::ffff:192.0.2.7");
                    c.Request.Path = route.Split('?')[0]; c.Request.QueryString = new QueryString("?" + route.Split('?')[1] + QlmStrings.passwordStringPurchaseOrder + "=p%2614"); });
                Assert.Contains("LicenseServiceError.ERR", await new StreamReader(mapped.Response.Body).ReadToEndAsync());
                // so does GetLicensesHttp for the extension's user named in capitals under Turkish rules (I is no capital of i)
                ServerDb.Scalar("UPDATE CommerceProviders SET User='admin' WHERE Name=@n", ("@n", vendor)); client.DefaultRequestHeaders.Add("X-QLM-Culture", "tr-TR");
                if (property == "UseSsl")
                    Assert.Contains("LicenseServiceError.ERR", await client.GetStringAsync(route + QlmStrings.userStringPurchaseOrder + "=ADMIN&" + QlmStrings.passwordStringPurchaseOrder + "=p%2614"));
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM ServerProperties WHERE Category='' AND PropertyName IN (@p, 'IpAddressesAllowedToGetActivationKey')", ("@p", property));
                ServerDb.Scalar("DELETE FROM CommerceProviders WHERE Name IN (@n, 'torberel')", ("@n", vendor));
            }
        }
    }
}
