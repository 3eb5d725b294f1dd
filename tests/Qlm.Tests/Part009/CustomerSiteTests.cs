extern alias customersite;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.DependencyInjection;
using Qlm.Tests.Server;
using QlmServerUtils;
using Xunit;

namespace Qlm.Tests.Part009
{
    /// <summary>The customer site (part 009 Program.cs) in a test server, on the MariaDB database over the ODBC engine; the
    /// licence server's URL points at a port of this machine where nothing listens.</summary>
    public sealed class CustomerSite : WebApplicationFactory<customersite::Program>
    {
        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            // The views stand beside the built site (its start-up routes a page only where Pages/<page>.cshtml stands).
            string siteBin = AppContext.BaseDirectory.Replace(Path.Combine("tests", "Qlm.Tests"), Path.Combine("build", "QlmCustomerSite"));
            builder.UseContentRoot(siteBin)
                .UseSetting("ConnectionStrings:DefaultConnection", ServerDb.OdbcConnectionString.Replace(";Option=2", ""))
                .UseSetting("AppSettings:dbEngine", "Odbc")
                .UseSetting("AppSettings:webServiceUrl", "http://127.0.0.1:9/qlmservice.asmx")
                .UseSetting("AppSettings:recaptchaVerifyUrl", "http://127.0.0.1:9/recaptcha/api/siteverify");
        }

        /// <summary>Posts a page's form the way a browser does: the page first (its antiforgery token and cookie).</summary>
        public static async Task<string> PostForm(HttpClient client, string page, params (string, string)[] fields)
        {
            string form = await client.GetStringAsync(page);
            string token = Regex.Match(form, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
            var values = fields.Select(f => new KeyValuePair<string, string>(f.Item1, f.Item2)).Append(new("__RequestVerificationToken", token));
            var response = await client.PostAsync(page, new FormUrlEncodedContent(values));
            return WebUtility.HtmlDecode(await response.Content.ReadAsStringAsync());
        }
    }

    [Collection("ZallaTraEngine")]
    public class CustomerSiteTests : IClassFixture<CustomerSite>
    {
        private readonly CustomerSite site;

        public CustomerSiteTests(CustomerSite site) => this.site = site;

        // Start-up, routing and localisation: the middleware sends a language-suffixed address to the page that stands,
        // and the home page shows the site's texts (QlmCustomerSite.Resources).
        [Fact]
        public async Task SiteSendsALocalisedAddressToItsPageAndShowsItsHomePage()
        {
            using var client = site.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });

            var redirect = await client.GetAsync("/QlmEmailLicense_fr?is_avkey=K1");
            string home = await client.GetStringAsync("/");

            Assert.Equal(HttpStatusCode.Redirect, redirect.StatusCode);
            Assert.Equal("/QlmEmailLicense?is_avkey=K1", redirect.Headers.Location!.OriginalString);
            Assert.Contains("Get license details", home);

            // Without localised captions the welcome texts name the site (the view showed "Welcome to {0}").
            int plain = AddServerProperty("customerSite", "customerSiteUseLocalizedCaptions", "false");
            try { home = WebUtility.HtmlDecode(await client.GetStringAsync("/")); }
            finally { ServerDb.Scalar("DELETE FROM ServerProperties WHERE ID = @a", ("@a", plain)); }
            Assert.Contains("<h1>Welcome to QLM Self Help</h1>", home);
        }

        // Registration API: by default it asks for the vendor whose provider authenticates the request.
        [Fact]
        public async Task RegistrationApiAsksForTheVendorWhenAuthenticationIsRequired()
        {
            using var client = site.CreateClient();

            string reply = await client.GetStringAsync("/QlmRegistration/Register?is_productid=1&is_majorversion=1&is_minorversion=0&is_email=a@example.org");

            Assert.True(reply.Contains("You must specify the is_vendor argument"), reply);
        }

        // Registration API without authentication: a client whose IP address is blocked is refused before anything is
        // registered, and the refusal is written to the audit trail.
        [Fact]
        public async Task RegistrationApiRefusesABlockedIpAddressAndAuditsIt()
        {
            string email = $"t{Guid.NewGuid():N}@example.org";
            int noAuthentication = AddServerProperty("customerSite", "registrationMethodRequiresAuthentication", "false");
            int property = AddServerProperty("security", "blockRegistrationByIPAddress", "203.0.113.7"), message = 0;
            try
            {
                var context = await site.Server.SendAsync(c =>
                {
                    c.Request.Path = "/QlmRegistration/Register";
                    c.Request.QueryString = new QueryString($"?is_productid=1&is_majorversion=1&is_minorversion=0&is_email={email}");
                    c.Connection.RemoteIpAddress = IPAddress.Parse("203.0.113.7");
                });
                string reply = await new StreamReader(context.Response.Body).ReadToEndAsync();

                Assert.Contains("does not permit free email addresses", reply);
                Assert.Equal(1L, Convert.ToInt64(ServerDb.Scalar(
                    "SELECT COUNT(*) FROM AuditTrail WHERE EventCategory = 'CustomerSite.TrialRequest.Refused.BlockedIpAddress' AND EventDescription LIKE @e",
                    ("@e", "%" + email + "%"))));
                // Requests at once: the IP rule reads each request's own address (it read the address of the request that
                // came last, a static context, so a blocked address got through and another address was refused as blocked)
                var replies = await Task.WhenAll(Enumerable.Range(0, 40).Select(async i =>
                {
                    var c = await site.Server.SendAsync(r =>
                    {
                        r.Request.Path = "/QlmRegistration/Register";
                        r.Request.QueryString = new QueryString($"?is_productid=1&is_majorversion=1&is_minorversion=0&is_email=p{i}{email}");
                        r.Connection.RemoteIpAddress = IPAddress.Parse(i % 2 == 0 ? "203.0.113.7" : "203.0.113.8");
                    });
                    return (i, reply: await new StreamReader(c.Response.Body).ReadToEndAsync());
                }));
                Assert.All(replies, r => Assert.Equal(r.i % 2 == 0, r.reply.Contains("does not permit free email addresses")));
                // A message with no Turkish text gives a Turkish visitor the English one (it gave the raw message)
                message = AddServerProperty("customerSite", "disallowedIPAddressMessage", "en::Sorry, {0} is blocked||tr::");
                context = await site.Server.SendAsync(c =>
                {
                    c.Request.Path = "/QlmRegistration/Register";
                    c.Request.QueryString = new QueryString($"?is_productid=1&is_majorversion=1&is_minorversion=0&is_email={email}");
                    c.Request.Headers.AcceptLanguage = "tr-TR";
                    c.Connection.RemoteIpAddress = IPAddress.Parse("203.0.113.7");
                });
                Assert.Contains("<string>Sorry, 203.0.113.7 is blocked</string>", await new StreamReader(context.Response.Body).ReadToEndAsync());
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM ServerProperties WHERE ID IN (@a, @b, @c)", ("@a", noAuthentication), ("@b", property), ("@c", message));
            }
        }

        // Registration form: a form without an e-mail address is sent back with the site's message.
        [Fact]
        public async Task RegistrationFormAsksForTheEmailAddress()
        {
            using var client = site.CreateClient();

            string page = await CustomerSite.PostForm(client, "/QlmRegistrationForm", ("FullName", "Ann"), ("Email", ""));

            Assert.Contains("Please supply an email address.", page);
        }

        // E-mail my licence keys: the licences of the address are found in the database and mailed; no mail server
        // stands here, so the page reports the failure and the audit trail records it.
        [Fact]
        public async Task EmailLicenseFindsTheKeysOfTheAddressAndReportsTheMailFailure()
        {
            string email = $"t{Guid.NewGuid():N}@example.org";
            long customer = AddCustomerWithKey(email, "T" + Guid.NewGuid().ToString("N"));
            const string failures = "SELECT COUNT(*) FROM AuditTrail WHERE EventCategory = 'CustomerSite.EmailKeys.Failed'";
            long before = Convert.ToInt64(ServerDb.Scalar(failures));
            using var client = site.CreateClient();
            try
            {
                string page = await CustomerSite.PostForm(client, "/QlmEmailLicense", ("EmailAddress", email));
                string unknown = await CustomerSite.PostForm(client, "/QlmEmailLicense", ("EmailAddress", "x" + email));

                Assert.DoesNotContain("No license was found", page);
                Assert.Equal(before + 1, Convert.ToInt64(ServerDb.Scalar(failures)));
                Assert.Contains("No license was found for email address x" + email, unknown);
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM LicenseKeys WHERE UserID = @c; DELETE FROM Customers WHERE CustomerID = @c", ("@c", customer));
            }
        }

        // E-mail my licence keys: the licences of the address are mailed through the SMTP server the server properties
        // name (a listener on this machine), in the template the request names, each key written in groups of five.
        [Fact]
        public async Task EmailLicenseMailsTheKeysOfTheAddress()
        {
            string email = $"t{Guid.NewGuid():N}@example.org";
            string key = Guid.NewGuid().ToString("N").Substring(0, 20).ToUpperInvariant();
            long customer = AddCustomerWithKey(email, key);
            // The key is of a product of two versions, numbered as the customer (the licence-info view joined each
            // version's row: the key was mailed twice).
            ServerDb.Scalar("INSERT INTO Products (ID, ProductName, Major, Minor) VALUES (@c, 'T', '1', '0'), (@c, 'T', '2', '0'); " +
                "UPDATE LicenseKeys SET ProductID = @c WHERE UserID = @c", ("@c", customer));
            string template = "T" + Guid.NewGuid().ToString("N");
            ServerDb.Scalar("INSERT INTO EmailTemplates (TemplateName, EmailSubject, EmailBody) VALUES (@t, 'Your keys', 'Keys: %ActivationKey%')", ("@t", template + ".html"));
            var smtp = new TcpListener(IPAddress.Loopback, 0);
            smtp.Start();
            Task<string> mail = MailTo(smtp, email);
            const string unset = "DELETE FROM ServerProperties WHERE Category = 'smtp' AND PropertyName IN ('smtpServer', 'smtpPort', 'smtpFrom')";
            ServerDb.Scalar(unset);
            AddServerProperty("smtp", "smtpServer", "127.0.0.1");
            AddServerProperty("smtp", "smtpPort", ((IPEndPoint)smtp.LocalEndpoint).Port.ToString());
            AddServerProperty("smtp", "smtpFrom", "site@localhost");
            using var client = site.CreateClient();
            try
            {
                await CustomerSite.PostForm(client, $"/QlmEmailLicense?is_emailtemplate={template}", ("EmailAddress", email));

                Assert.Single(Regex.Matches(await mail.WaitAsync(TimeSpan.FromSeconds(30)), "Keys: " + Regex.Replace(key, ".{5}(?!$)", "$0-")));
            }
            finally
            {
                smtp.Stop();
                ServerDb.Scalar(unset);
                ServerDb.Scalar("DELETE FROM EmailTemplates WHERE TemplateName = @t; DELETE FROM LicenseKeys WHERE UserID = @c; DELETE FROM Customers WHERE CustomerID = @c; DELETE FROM Products WHERE ID = @c",
                    ("@t", template + ".html"), ("@c", customer));
            }
        }

        // An SMTP server on this machine (as tests/Qlm.Tests/Part011/SmtpOnThisMachine.cs) that answers every session, since
        // other runs on the shared database mail through it while its server properties stand, and hands back the mail
        // sent to the recipient.
        private static Task<string> MailTo(TcpListener listener, string recipient) => Task.Run(() =>
        {
            while (true)
            {
                using TcpClient client = listener.AcceptTcpClient();
                using var reader = new StreamReader(client.GetStream(), Encoding.ASCII);
                using var writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                var received = new StringBuilder();
                writer.WriteLine("220 localhost");
                for (string line; (line = reader.ReadLine()) != null && !line.StartsWith("QUIT");)
                {
                    received.AppendLine(line);
                    if (!line.StartsWith("DATA")) { writer.WriteLine("250 ok"); continue; }
                    writer.WriteLine("354 go on");
                    while ((line = reader.ReadLine()) != null && line != ".") received.AppendLine(line);
                    writer.WriteLine("250 queued");
                }
                writer.WriteLine("221 bye");
                if (received.ToString().Contains($"RCPT TO:<{recipient}>")) return received.ToString();
            }
        });

        // A customer (its customer number, which a key's UserID holds, taken from a range of its own) holding one licence
        // key of product 1.
        private static long AddCustomerWithKey(string email, string key)
        {
            long customer = 909_000_000 + Random.Shared.Next(1_000_000);
            ServerDb.Scalar("INSERT INTO Customers (FullName, Email, CustomerID) VALUES ('T', @e, @c)", ("@e", email), ("@c", customer));
            ServerDb.Scalar("INSERT INTO LicenseKeys (ActivationKey, UserID, ProductID, MajorVersion, MinorVersion) VALUES (@k, @c, 1, 1, 0)", ("@k", key), ("@c", customer));
            return customer;
        }

        // Licence information: the key is checked by the fraud detection against the licences in the database; a key
        // it does not hold is reported as unknown, and a post without a key is marked; the page's connection is closed.
        [Fact]
        public async Task LicenseInfoReportsAnUnknownKeyAndMarksAMissingOne()
        {
            using var client = site.CreateClient();

            string key = "ZZZZ" + Guid.NewGuid().ToString("N");
            string page = await CustomerSite.PostForm(client, "/QlmLicenseInfo", ("ActivationKey", key));
            string empty = await CustomerSite.PostForm(client, "/QlmLicenseInfo", ("ActivationKey", " "));
            await ServerDb.AssertNoConnectionLeft(() => client.GetStringAsync("/QlmLicenseInfo?is_avkey=" + key));

            Assert.Contains($"The license key {key} was not found.", page);
            Assert.Contains("field-validation-error", empty);
        }

        // Release a licence: the key is looked up on the licence server (not reached here), then its product by the key;
        // a key of no product is refused with the key named in the message.
        [Fact]
        public async Task ReleaseLicenseReportsAKeyItCannotRelease()
        {
            using var client = site.CreateClient();

            string empty = await CustomerSite.PostForm(client, "/QlmReleaseLicense", ("ActivationKey", ""), ("ComputerId", ""));
            string page = await CustomerSite.PostForm(client, "/QlmReleaseLicense", ("ActivationKey", "AAAA-BBBB"), ("ComputerId", "PC-1"));

            Assert.Contains("field-validation-error", empty);
            Assert.Contains("No product was found for the activation key AAAABBBB", page);
        }

        // Set a new password: the reset link's token (made by the site's own user manager, as the reset page mails it)
        // sets the customer's password in the Identity store.
        [Fact]
        public async Task SetNewPasswordWithTheResetTokenChangesThePassword()
        {
            string name = await CreateUser("Old-pass1!");
            string token;
            using (var scope = site.Services.CreateScope())
            {
                var users = scope.ServiceProvider.GetRequiredService<UserManager<QlmIdentityUser>>();
                var user = await users.FindByNameAsync(name);
                token = WebEncoders.Base64UrlEncode(System.Text.Encoding.UTF8.GetBytes(await users.GeneratePasswordResetTokenAsync(user!)));
            }
            using var client = site.CreateClient();

            string page = await CustomerSite.PostForm(client, $"/QlmSetNewPassword?code={token}&is_username={name}",
                ("Code", token), ("UserName", name), ("NewPassword", "New-pass2!"), ("ConfirmNewPassword", "New-pass2!"));

            Assert.True(await CheckAndDeleteUser(name, "New-pass2!"), page);
        }

        // Reset password: the customer's e-mail address finds the account (the lookup's named @Email is bound by the
        // ODBC engine), so the reset link is mailed; no mail server stands here, so the page reports the mail failure
        // instead of the answer given for an unknown address.
        [Fact]
        public async Task ResetPasswordFindsTheAccountByItsEmailAddress()
        {
            string name = await CreateUser("Old-pass1!");
            using var client = site.CreateClient();
            try
            {
                string page = await CustomerSite.PostForm(client, "/QlmResetPassword", ("UserNameOrEmail", name + "@example.org"));

                Assert.DoesNotContain("If an account exists with that username or email", page);
                Assert.Contains("SmtpMailer.SendMail", page);
            }
            finally
            {
                await CheckAndDeleteUser(name, "Old-pass1!");
            }
        }

        // Reset password: a post without a user name or address is marked and mails nothing.
        [Fact]
        public async Task ResetPasswordMarksAMissingUserName()
        {
            using var client = site.CreateClient();

            string page = await CustomerSite.PostForm(client, "/QlmResetPassword", ("UserNameOrEmail", ""));

            Assert.Contains("field-validation-error", page);
            Assert.DoesNotContain("SmtpMailer.SendMail", page);
        }

        // Set a new password: two different new passwords are refused, and the password stays as it was.
        [Fact]
        public async Task SetNewPasswordRefusesMismatchedPasswords()
        {
            string name = await CreateUser("Old-pass1!");
            string token;
            using (var scope = site.Services.CreateScope())
            {
                var users = scope.ServiceProvider.GetRequiredService<UserManager<QlmIdentityUser>>();
                token = WebEncoders.Base64UrlEncode(System.Text.Encoding.UTF8.GetBytes(await users.GeneratePasswordResetTokenAsync((await users.FindByNameAsync(name))!)));
            }
            using var client = site.CreateClient();

            string page = await CustomerSite.PostForm(client, $"/QlmSetNewPassword?code={token}&is_username={name}",
                ("Code", token), ("UserName", name), ("NewPassword", "New-pass2!"), ("ConfirmNewPassword", "New-pass3!"));

            Assert.Contains("The passwords you entered are mismatched.", page);
            Assert.True(await CheckAndDeleteUser(name, "Old-pass1!"));
        }

        private async Task<string> CreateUser(string password)
        {
            string name = "t" + Guid.NewGuid().ToString("N").Substring(0, 12);
            using var scope = site.Services.CreateScope();
            var users = scope.ServiceProvider.GetRequiredService<UserManager<QlmIdentityUser>>();
            Assert.True((await users.CreateAsync(new QlmIdentityUser { UserName = name, Email = name + "@example.org" }, password)).Succeeded);
            return name;
        }

        private async Task<bool> CheckAndDeleteUser(string name, string password)
        {
            using var scope = site.Services.CreateScope();
            var users = scope.ServiceProvider.GetRequiredService<UserManager<QlmIdentityUser>>();
            var user = await users.FindByNameAsync(name);
            bool ok = await users.CheckPasswordAsync(user!, password);
            await users.DeleteAsync(user!);
            return ok;
        }

        // Update the password: the customer's current password is replaced by the new one (QlmUserAccountsMgr over the
        // Identity store).
        [Fact]
        public async Task UpdatePasswordChangesTheCustomersPassword()
        {
            string name = await CreateUser("Old-pass1!");
            using var client = site.CreateClient();

            string page = await CustomerSite.PostForm(client, "/QlmUpdatePassword", ("EmailAddress", name + "@example.org"),
                ("PreviousPassword", "Old-pass1!"), ("NewPassword", "New-pass3!"), ("ConfirmNewPassword", "New-pass3!"));

            Assert.True(await CheckAndDeleteUser(name, "New-pass3!"), page);
            // The form the page clears after the change does not show the address just posted
            Assert.DoesNotContain("value=\"" + name + "@example.org\"", page);
            // A customer whose membership password the portal's migration converted ($MEMBERSHIP$v1$) changes it with the
            // right previous password (it was refused, "Password update failed": Identity's default hasher threw on it).
            name = await CreateUser("Old-pass1!");
            byte[] salt = Guid.NewGuid().ToByteArray();
            string hash = Convert.ToBase64String(System.Security.Cryptography.SHA1.HashData(salt.Concat(Encoding.Unicode.GetBytes("Membership1!")).ToArray()));
            ServerDb.Scalar("UPDATE AspNetUsers SET PasswordHash=@h WHERE UserName=@n",
                ("@h", MembershipPasswordHasher<QlmIdentityUser>.WrapMembershipHash(hash, Convert.ToBase64String(salt))), ("@n", name));
            page = await CustomerSite.PostForm(client, "/QlmUpdatePassword", ("EmailAddress", name + "@example.org"),
                ("PreviousPassword", "Membership1!"), ("NewPassword", "New-pass3!"), ("ConfirmNewPassword", "New-pass3!"));
            Assert.DoesNotContain("Password update failed.", page);
            Assert.True(await CheckAndDeleteUser(name, "New-pass3!"), page);
        }

        // Update the password: two different new passwords are refused before any account is touched.
        [Fact]
        public async Task UpdatePasswordRefusesMismatchedPasswords()
        {
            using var client = site.CreateClient();

            string page = await CustomerSite.PostForm(client, "/QlmUpdatePassword", ("EmailAddress", "a@example.org"),
                ("PreviousPassword", "x"), ("NewPassword", "Abc-123!x"), ("ConfirmNewPassword", "Abc-123!y"));

            Assert.Contains("The passwords you entered are mismatched.", page);
            // The page embedded with its title and logo hidden (is_hide_title, is_hide_logo) keeps both hidden once posted
            // (it showed both again: only its GET read the flags)
            page = await CustomerSite.PostForm(client, "/QlmUpdatePassword?is_hide_title=true&is_hide_logo=true", ("EmailAddress", "a@example.org"),
                ("PreviousPassword", "x"), ("NewPassword", "Abc-123!x"), ("ConfirmNewPassword", "Abc-123!y"));
            Assert.DoesNotMatch("<h1>|qlm-header", page);
            // So does the reset-password page (it read the same flags but its view showed the header regardless)
            page = await CustomerSite.PostForm(client, "/QlmResetPassword?is_hide_title=true&is_hide_logo=true", ("UserNameOrEmail", ""));
            Assert.DoesNotContain("qlm-header", page);
        }

        // Web activation: a post without key and computer ID marks both fields.
        [Fact]
        public async Task WebActivationMarksTheMissingFields()
        {
            using var client = site.CreateClient();

            string page = await CustomerSite.PostForm(client, "/QlmWebActivation", ("ActivationKey", ""), ("ComputerId", ""));

            Assert.Equal(2, Regex.Matches(page, "<span class=\"error-asterisk\">\\*</span>").Count);
        }

        // Auto-activation through a URL: the key's product is looked up in the database first; a key no product
        // matches is refused with that message.
        [Fact]
        public async Task AutoActivationRefusesAKeyWithoutAProduct()
        {
            using var client = site.CreateClient();

            string page = WebUtility.HtmlDecode(await client.GetStringAsync("/QlmAutoActivation?is_avkey=ZZZZ-9999&is_pcid=PC-1&is_productid=99999&is_majorversion=1&is_minorversion=0"));

            Assert.Contains("Did not find product that matches activation key ZZZZ9999.", page);
        }

        private static int AddServerProperty(string category, string name, string value) =>
            Convert.ToInt32(ServerDb.Scalar(
                "INSERT INTO ServerProperties (Category, PropertyName, PropertyValue, PropertyType) VALUES (@c, @n, @v, 'string'); SELECT LAST_INSERT_ID()",
                ("@c", category), ("@n", name), ("@v", value)));
    }
}
