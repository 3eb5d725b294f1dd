// Written for part 002: the server's mail through its REST routes, behind its licence check (the test's own
// call), with an SMTP server on this machine: the two-step activation (job 3: the library asks for an authorization
// code for its customer's address, the server mails it, the library activates with the code from the mail) and the
// server's SendMail operation (job 16) on a key whose rows hold every column the server's own jobs fill.
using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Mvc.Testing;
using QlmLicenseLib;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class AuthorizationCodeMailTests
    {
        // Job 3: the code is mailed (the customer has a mobile number, but no SMS account is set, so the server falls
        // back to e-mail) in the template the server names, stored for the computer that asked, and taken by the
        // activation that sends it back: it is used up, a second activation with it is refused as unknown.
        [Fact]
        public async Task CodeMailedByTheServerIsTakenByTheActivation() => await OnServer(async (url, http, product, key) =>
        {
            string email = $"ac{Guid.NewGuid():N}@example.test", pc = "PC-AC" + product, template = "S9Code" + product;
            string added = await Post(http, url + "/AddUser", "{\"customerName\":\"Buyer\",\"eCustomerEmail\":\"" + email +
                "\",\"customerMobile\":\"+15551234567\",\"includeInMailList\":false}");
            Assert.Contains("<userID>", added);
            // the key sold to the customer: its UserID is the customer number the server gives (QlmDbUtils.FindUserByEmail)
            ServerDb.Scalar("UPDATE LicenseKeys SET UserID=(SELECT CustomerID FROM Customers WHERE Email=@e) WHERE ActivationKey=@k", ("@e", email), ("@k", key));
            ServerDb.SetProperty("", QlmServerHelper.QlmOptions.OPT_EMAILSERVER_LOGIN, template);
            ServerDb.Scalar("INSERT INTO EmailTemplates (TemplateName, EmailSubject, EmailBody) VALUES (@t, 'Your code', '<p>Code: %AuthorizationCode%.</p>%itemtemplate%')", ("@t", template + ".html"));
            try
            {
                var license = new QlmLicense(true, string.Empty, string.Empty, string.Empty, false);
                license.DefineProduct(product, "Rest " + product, 1, 0, "{B6163D99-F46A-4580-BB42-BF276A507A14}", Guid.NewGuid().ToString());
                license.WebServiceUtils.EncryptArgs = false;
                // A revoked key is not offered: no code is made (the key search took revoked keys too)
                ServerDb.Scalar("UPDATE LicenseKeys SET Disabled=1 WHERE ActivationKey=@k", ("@k", key));
                license.RequestAuthorizationCodeForActivation(url, email, string.Empty, pc, out string refused);
                // nor the organisation's revoked key, when the customer has none (its twin search, command 23)
                ServerDb.Scalar("INSERT INTO CustomerOrganizations (OrganizationID, OrganizationName, AllowOrganizationUsersToAcquireLicenses) VALUES (@o, 'Org', 1); " +
                    "UPDATE Customers SET OrganizationID=@o WHERE Email=@e; UPDATE LicenseKeys SET UserID=NULL, OrganizationID=@o WHERE ActivationKey=@k",
                    ("@o", 900000 + product), ("@e", email), ("@k", key));
                license.RequestAuthorizationCodeForActivation(url, email, string.Empty, pc, out refused);
                ServerDb.Scalar("UPDATE LicenseKeys SET UserID=(SELECT CustomerID FROM Customers WHERE Email=@e), Disabled=0 WHERE ActivationKey=@k; " +
                    "DELETE FROM CustomerOrganizations WHERE OrganizationID=@o", ("@o", 900000 + product), ("@e", email), ("@k", key));
                Assert.Equal(0L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM AuthTempCodes WHERE ComputerID=@p", ("@p", pc))));
                // A customer without a mobile number whose mail fails is not told the code was mailed
                ServerDb.Scalar("UPDATE Customers SET Mobile='' WHERE Email=@e", ("@e", email));
                ServerDb.SetProperty("smtp", "smtpServer", "127.0.0.1");
                ServerDb.SetProperty("smtp", "smtpPort", "1");
                license.RequestAuthorizationCodeForActivation(url, email, string.Empty, pc + "M", out string unsent);
                Assert.DoesNotContain("DSI_RESULT_AUTHCODE_SENT_EMAIL", unsent);
                // Two requests at once leave one code (each deleted the old one before either stored its own: both stood)
                string ask = "{\"eEmail\":\"" + email + "\",\"mobile\":\"\",\"pcid\":\"" + pc + "M\",\"productID\":" + product + ",\"majorVersion\":1,\"minorVersion\":0}";
                await ServerDb.AtOnce("AuthTempCodes", () => Task.WhenAll(Post(http, url + "/RequestAuthorizationCodeForActivation", ask), Post(http, url + "/RequestAuthorizationCodeForActivation", ask)));
                Assert.Equal(1L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM AuthTempCodes WHERE ComputerID=@p", ("@p", pc + "M"))));
                ServerDb.Scalar("UPDATE Customers SET Mobile='+15551234567' WHERE Email=@e; DELETE FROM AuthTempCodes WHERE ComputerID=@p; " +
                    "DELETE FROM ServerProperties WHERE Category='smtp'", ("@e", email), ("@p", pc + "M"));

                license.CultureName = "tr-TR";
                string mail = await Mail(() => { license.RequestAuthorizationCodeForActivation(url, email, string.Empty, pc, out string reply); return Task.FromResult(reply); });

                Assert.Contains("RCPT TO:<" + email + ">", mail);
                // The item tag typed with the other I is replaced under Turkish rules too
                Assert.DoesNotContain("%itemtemplate%", mail);
                string code = Regex.Match(mail, "Code: ([0-9]+)\\.").Groups[1].Value;
                Assert.Equal((long)AuthMethod.Email, Convert.ToInt64(ServerDb.Scalar("SELECT AuthMethod FROM AuthTempCodes WHERE AuthCode=@c AND ComputerID=@p", ("@c", code), ("@p", pc))));
                // No other key's pending code takes the same number (the activation takes the first row of a code)
                Record.Exception(() => ServerDb.Scalar("INSERT INTO AuthTempCodes (ActivationKey, AuthCode, ExpiryDate, FailedAttempts, ComputerID) " +
                    "VALUES ('S32OTHER', @c, UTC_TIMESTAMP() + INTERVAL 1 DAY, 0, @p)", ("@c", code), ("@p", pc)));
                license.ActivateLicenseByAuthorizationCodeEx2(url, code, pc, "box", "6.0.00", string.Empty, string.Empty, email, true, out string first);
                license.ActivateLicenseByAuthorizationCodeEx2(url, code, pc, "box", "6.0.00", string.Empty, string.Empty, email, true, out string second);

                Assert.DoesNotContain("DSI_AUTHCODE", first);
                Assert.Equal(0L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM AuthTempCodes WHERE AuthCode=@c", ("@c", code))));
                Assert.Contains("DSI_AUTHCODE_NOT_FOUND", second);
                // A code sent from two computers at once activates one of them (a 3-seat key: both were activated)
                string seats = XDocument.Parse(await Post(http, url + "/IssueActivationKey", RestRoutesTests.IssueJson(product).Replace("\"quantity\":1",
                    "\"quantity\":3,\"multipleActivationsKey\":true"))).Root.Value.Trim();
                ServerDb.Scalar("INSERT INTO AuthTempCodes (ActivationKey, AuthCode, ExpiryDate, FailedAttempts, ComputerID, AuthMethod) " +
                    "VALUES (@k, @c, UTC_TIMESTAMP() + INTERVAL 1 DAY, 0, @p, 1)", ("@k", seats), ("@c", code), ("@p", pc));
                var atOnce = await ServerDb.AtOnce("AuthTempCodes", () => Task.WhenAll(Array.ConvertAll(new[] { "A", "B" }, id => Post(http, url + "/ActivateKeyByAuthorizationCode", "{\"eAuthCode\":\"" + code +
                    "\",\"pcid\":\"" + pc + id + "\",\"computerName\":\"box\",\"productID\":" + product + ",\"majorVersion\":1,\"minorVersion\":0}"))));
                Assert.Single(atOnce.Result, r => r.Contains("<pckey>"));
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM AuthTempCodes WHERE ComputerID=@p; DELETE FROM Customers WHERE Email=@e; DELETE FROM EmailTemplates WHERE TemplateName=@t; " +
                    "DELETE FROM ServerProperties WHERE Category='' AND PropertyName=@n", ("@p", pc), ("@e", email), ("@t", template + ".html"), ("@n", QlmServerHelper.QlmOptions.OPT_EMAILSERVER_LOGIN));
            }
        });

        // Job 3 with a social sign-in: a token whose user (the provider's user-info endpoint, a listener here) has the
        // customer's address gets the code in the reply itself, under the element the library reads as the code (not
        // under one it does not read). (The reply also carries the key search's error on the column no table holds.)
        [Fact]
        public async Task CodeReturnedToASignedInCustomerIsReadByTheLibrary() => await OnServer(async (url, http, product, key) =>
        {
            string email = $"si{Guid.NewGuid():N}@example.test", pc = "PC-SC" + product, userInfo = QlmAuthentication.QlmAuthenticationMgr.GoogleUserInfoUrl,
                fbInfo = QlmAuthentication.QlmAuthenticationMgr.FacebookUserInfoUrl;
            await Post(http, url + "/AddUser", "{\"customerName\":\"Buyer\",\"eCustomerEmail\":\"" + email + "\",\"includeInMailList\":false}");
            ServerDb.Scalar("UPDATE LicenseKeys SET UserID=(SELECT CustomerID FROM Customers WHERE Email=@e) WHERE ActivationKey=@k", ("@e", email), ("@k", key));
            int port = OnThisMachine.FreePort();
            using var provider = new HttpListener();
            provider.Prefixes.Add($"http://127.0.0.1:{port}/");
            provider.Start();
            _ = Task.Run(() =>
            {
                for (int i = 0; i < 4; i++) { var ctx = provider.GetContext();
                byte[] answer = Encoding.UTF8.GetBytes("{\"email\":\"" + (i < 2 ? email : email.ToUpperInvariant()) + "\"}");
                ctx.Response.OutputStream.Write(answer, 0, answer.Length);
                ctx.Response.Close(); }
            });
            QlmAuthentication.QlmAuthenticationMgr.GoogleUserInfoUrl = QlmAuthentication.QlmAuthenticationMgr.FacebookUserInfoUrl = $"http://127.0.0.1:{port}/";
            try
            {
                var license = new QlmLicense(true, string.Empty, string.Empty, string.Empty, false);
                license.DefineProduct(product, "Rest " + product, 1, 0, "{B6163D99-F46A-4580-BB42-BF276A507A14}", Guid.NewGuid().ToString());
                license.WebServiceUtils.EncryptArgs = false;
                license.RequestAuthorizationCodeForActivationEx(url, email, string.Empty, pc, EAuthProvider.Google, "token", out string reply);

                ILicenseInfo info = new LicenseInfo();
                string message = string.Empty;
                license.ParseResults(reply, ref info, ref message);
                Assert.Equal(ServerDb.Scalar("SELECT AuthCode FROM AuthTempCodes WHERE ComputerID=@p", ("@p", pc))?.ToString(), info.AuthorizationCode);
                // and to a client under Turkish rules naming the address in capitals (I is no capital of i there)
                license.CultureName = "tr-TR";
                license.RequestAuthorizationCodeForActivationEx(url, email.ToUpperInvariant(), string.Empty, pc, EAuthProvider.Google, "token", out reply);
                info = new LicenseInfo(); license.ParseResults(reply, ref info, ref message);
                Assert.NotEmpty(info.AuthorizationCode);
                // and when the provider names it in capitals (ToLower made its I a dotless i)
                license.RequestAuthorizationCodeForActivationEx(url, email, string.Empty, pc, EAuthProvider.Google, "token", out reply);
                info = new LicenseInfo(); license.ParseResults(reply, ref info, ref message);
                Assert.NotEmpty(info.AuthorizationCode);
                // and to a Facebook sign-in, which the wizard's sign-in popup sends (its provider is asked)
                license.RequestAuthorizationCodeForActivationEx(url, email, string.Empty, pc, EAuthProvider.Facebook, "token", out reply);
                info = new LicenseInfo(); license.ParseResults(reply, ref info, ref message);
                Assert.NotEmpty(info.AuthorizationCode);
            }
            finally
            {
                QlmAuthentication.QlmAuthenticationMgr.GoogleUserInfoUrl = userInfo;
                QlmAuthentication.QlmAuthenticationMgr.FacebookUserInfoUrl = fbInfo;
                ServerDb.Scalar("DELETE FROM AuthTempCodes WHERE ComputerID=@p; DELETE FROM Customers WHERE Email=@e", ("@p", pc), ("@e", email));
            }
        });

        // Job 16: SendMail mails the named template, filled from the key's licence record (the customer's name, the
        // product, the key in groups of five, the order date in the manager's date format, the names of the key's
        // features), to the key's customer, the server's bcc address as a blind copy (not: the dates formatted
        // with the mail account's name, the bcc address as a visible Cc, or the feature names looked up in a product list
        // nothing on the server loaded, so that every key read "no features selected").
        [Fact]
        public async Task SendMailMailsTheTemplateOfTheKeyToItsCustomer() => await OnServer(async (url, http, product, key) =>
        {
            string email = $"sm{Guid.NewGuid():N}@example.test", template = "S9Order" + product;
            // every column a customer row made by the server holds; the key's UserID is its customer number (a range of its own)
            long customer = 902_100_000 + Random.Shared.Next(1_000_000);
            ServerDb.Scalar("INSERT INTO Customers (FullName, Email, Phone, Fax, Mobile, Company, Address1, Address2, State, Country, IPAddress, Zip, City, " +
                "IncludeInMailList, Notes, CustomerID, CreatedByAffiliate, PrivacyConsent, PrivacyConsentLastUpdate, CreationDate, ModifiedDate, LoginName, UserData1, ExternalID, EmailDistributionList) " +
                "VALUES ('Ada Buyer', @e, '555-0100', '555-0101', '555-0102', 'Buyer Ltd', '1 Main St', 'Suite 2', 'ON', 'Canada', '127.0.0.1', 'K1A0B1', 'Ottawa', " +
                "0, 'none', @c, '', 1, NOW(), NOW(), NOW(), @e, '', '', '')", ("@e", email), ("@c", customer));
            ServerDb.Scalar("UPDATE LicenseKeys SET UserID=@c, OrderDate='2025-03-04', Features='0:3' WHERE ActivationKey=@k", ("@c", customer), ("@k", key));
            ServerDb.Scalar("UPDATE Products SET Features='0:1:Pro;0:2:Cloud' WHERE ID=@p", ("@p", product));
            ServerDb.Scalar("INSERT INTO EmailTemplates (TemplateName, EmailSubject, EmailBody) VALUES (@t, 'Your %ProductName% licence', " +
                "'<p>Dear %FullName%, your key: %ActivationKey% of %OrderDate% with %EnabledFeatures%</p>')", ("@t", template + ".html"));
            ServerDb.SetProperty("NotificationEmailAccount", "bcc", "copies" + product + "@example.test");
            try
            {
                string mail = await Mail(() => Post(http, url + "/SendMail",
                    "{\"eEmail\":\"" + email + "\",\"emailTemplateName\":\"" + template + "\",\"activationKey\":\"" + key + "\"}"));

                Assert.Contains("RCPT TO:<" + email + ">", mail);
                Assert.Contains("Subject: Your Rest " + product + " licence", mail);
                Assert.Contains("Dear Ada Buyer, your key: " + Regex.Replace(key, ".{5}(?!$)", "$0-") + " of March 4, 2025 with Pro | Cloud", mail.Replace("=" + Environment.NewLine, string.Empty));
                Assert.Contains("RCPT TO:<copies" + product + "@example.test>", mail);
                Assert.DoesNotContain("Cc: copies", mail);
                // From the server's sender, under its name
                Assert.Contains("From: \"server@localhost\" <server@localhost>", mail);
                // Features renamed after a mail (as the product restore leaves them) are named anew in the next
                // (the mail's product list was kept as first read: the old names)
                ServerDb.Scalar("UPDATE Products SET Features='0:1:Premium;0:2:Cloud' WHERE ID=@p", ("@p", product));
                mail = await Mail(() => Post(http, url + "/SendMail",
                    "{\"eEmail\":\"" + email + "\",\"emailTemplateName\":\"" + template + "\",\"activationKey\":\"" + key + "\"}"));
                Assert.Contains("with Premium | Cloud", mail.Replace("=" + Environment.NewLine, string.Empty));
                // A template's picture in an upper-case IMG tag goes linked (cid:) under a client's tr-TR too, as under en-US
                ServerDb.Scalar("UPDATE EmailTemplates SET EmailBody=@b WHERE TemplateName=@t", ("@b", "<IMG SRC=\"data:image/png;base64,iVBORw0KGgo=\">"), ("@t", template + ".html"));
                http.DefaultRequestHeaders.Add("X-QLM-Culture", "tr-TR");
                mail = await Mail(() => Post(http, url + "/SendMail",
                    "{\"eEmail\":\"" + email + "\",\"emailTemplateName\":\"" + template + "\",\"activationKey\":\"" + key + "\"}"));
                Assert.Contains("cid:", mail);
                // A copy recipient named "Last, First" in quotes is mailed (the splitter cut it at its comma: lost)
                ServerDb.SetProperty("NotificationEmailAccount", "bcc", "\"Copies, EU\" <copies" + product + "@example.test>");
                mail = await Mail(() => Post(http, url + "/SendMail",
                    "{\"eEmail\":\"" + email + "\",\"emailTemplateName\":\"" + template + "\",\"activationKey\":\"" + key + "\"}"));
                Assert.Contains("RCPT TO:<copies" + product + "@example.test>", mail);
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM Customers WHERE CustomerID=@c; DELETE FROM EmailTemplates WHERE TemplateName=@t; " +
                    "DELETE FROM ServerProperties WHERE Category='NotificationEmailAccount'", ("@c", customer), ("@t", template + ".html"));
            }
        });

        // Job 3 over SOAP (the library's path to a server URL without /api): the activation by authorization code
        // (ActivateKeyByAuthorizationCodeEx2) handed the service empty strings for the e-mail and the client's version and
        // always counted the activation, where the REST route hands on what was sent; its request also named the version
        // applicationVersion, which the client sends as appVersion. The client's version lands on the activation.
        [Fact]
        public async Task ActivationByCodeOverSoapStoresTheClientVersion() => await OnServer(async (url, http, product, key) =>
        {
            string pc = "PC-SOAPAC" + product, code = "77" + Random.Shared.Next(1000000);
            ServerDb.SetProperty("security", "enableLegacyWebService", "true");
            ServerDb.Scalar("INSERT INTO AuthTempCodes (AuthCode, ActivationKey, ExpiryDate, FailedAttempts) VALUES (@c, @k, @d, 0)", ("@c", code), ("@k", key), ("@d", DateTime.UtcNow.AddMinutes(10)));
            ServerDb.Scalar("DELETE FROM Customers WHERE CustomerID=@c; INSERT INTO Customers (FullName, Email, Company, CustomerID, CreationDate) VALUES ('Ann', @e, 'Acme', @c, NOW()); UPDATE LicenseKeys SET UserID=@c WHERE ActivationKey=@k", ("@e", code + "@example.test"), ("@c", 903_000_000 + product), ("@k", key));
            var license = new QlmLicense(true, string.Empty, string.Empty, string.Empty, false);
            license.DefineProduct(product, "Rest " + product, 1, 0, "{B6163D99-F46A-4580-BB42-BF276A507A14}", Guid.NewGuid().ToString());
            license.WebServiceUtils.EncryptArgs = false;
            license.ApplicationVersion = "7.7." + product;

            license.ActivateLicenseByAuthorizationCodeEx2(url.Replace("/api/v1/QlmApi", string.Empty), code, pc, "box", "6.0.00", string.Empty, string.Empty, string.Empty, true, out string reply);

            Assert.DoesNotContain("<error>", reply);
            Assert.Equal("7.7." + product, ServerDb.Scalar("SELECT ClientVersion FROM LicenseKeys WHERE ActivationKey=@k AND ComputerID=@p", ("@k", key), ("@p", pc)));
            // The keys come back under the names every reader reads (written ActivationKey/COMPUTERKEY: empty keys).
            ILicenseInfo info = new LicenseInfo();
            string message = string.Empty;
            Assert.True(license.ParseResults(reply, ref info, ref message), reply);
            Assert.Equal((key, ServerDb.Scalar("SELECT ComputerKey FROM LicenseKeys WHERE ActivationKey=@k", ("@k", key))?.ToString()), (info.ActivationKey, info.ComputerKey));
            Assert.NotEmpty(info.ComputerKey);
            // and the key's customer (written CUSTOMERNAME/CUSTOMERCOMPANY/CUSTOMEREMAIL: empty).
            Assert.Equal(("Ann", "Acme", code + "@example.test"), (info.FullName, info.Company, info.Email));
            // Over REST a code activation stores the computer's type as SOAP does (REST sent 0, None)
            string rest = XDocument.Parse(await Post(http, url + "/IssueActivationKey", RestRoutesTests.IssueJson(product))).Root.Value.Trim();
            ServerDb.Scalar("INSERT INTO AuthTempCodes (AuthCode, ActivationKey, ExpiryDate, FailedAttempts) VALUES (@c, @k, @d, 0)", ("@c", code + "1"), ("@k", rest), ("@d", DateTime.UtcNow.AddMinutes(10)));
            license.ActivateLicenseByAuthorizationCodeEx2(url, code + "1", pc, "box", "6.0.00", string.Empty, string.Empty, string.Empty, true, out reply);
            Assert.Equal(ServerDb.Scalar("SELECT ComputerType FROM LicenseKeys WHERE ActivationKey=@k", ("@k", key)), ServerDb.Scalar("SELECT ComputerType FROM LicenseKeys WHERE ActivationKey=@k", ("@k", rest)));
            ServerDb.Scalar("DELETE FROM Customers WHERE CustomerID=@c", ("@c", 903_000_000 + product));
            await Task.CompletedTask;
        });

        /// <summary>The server on a port of this machine with its licence taken as valid, a product and a key issued by its REST route.</summary>
        private static async Task OnServer(Func<string, HttpClient, int, string, Task> body)
        {
            ServerDb.LoadSchema();
            using var licence = ServerHost.KeepLicence(true);
            using WebApplicationFactory<Program> factory = ServerHost.Listening(0, "encryptArgs", "false", "defaultQlmVersion", "6.0.00");
            ZallaTra.ZallaTraFactory.Initialize("odbc");
            string url = factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi";
            int product = RestRoutesTests.NewProduct();
            using var http = new HttpClient();
            string key = XDocument.Parse(await Post(http, url + "/IssueActivationKey", RestRoutesTests.IssueJson(product))).Root.Value.Trim();
            try
            {
                await body(url, http, product, key);
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM LicenseKeys WHERE ProductID=@p; DELETE FROM Products WHERE ID=@p", ("@p", product));
                QlmWebService.Global.RefreshProducts = true;
            }
        }

        private static async Task<string> Post(HttpClient http, string url, string json) =>
            await (await http.PostAsync(url, new StringContent(json, Encoding.UTF8, "application/json"))).Content.ReadAsStringAsync();

        /// <summary>The mail the server sends while the call runs (its reply: the message if none comes), through the SMTP settings pointing at a listener here.</summary>
        private static async Task<string> Mail(Func<Task<string>> call)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Task<string> mail = OnThisMachine.TakeOneMail(listener);
            var properties = new[] { ("smtpServer", "127.0.0.1"), ("smtpPort", ((IPEndPoint)listener.LocalEndpoint).Port.ToString()), ("smtpFrom", "server@localhost") };
            foreach (var (name, value) in properties) ServerDb.SetProperty("smtp", name, value);
            try
            {
                string reply = await call();
                Assert.True(mail == await Task.WhenAny(mail, Task.Delay(15000)), reply);
                return mail.Result;
            }
            finally
            {
                listener.Stop();
                foreach (var (name, _) in properties) ServerDb.Scalar("DELETE FROM ServerProperties WHERE Category='smtp' AND PropertyName=@n", ("@n", name));
            }
        }
    }
}
