// Written for part 002: jobs 8 and 9 (user data, user accounts, admin data sync) as the client
// library reads the server's replies: each call below decides with ParseResults (root ZenvoTor), against the licence
// server started on this machine with the library's argument encryption off, as the server's.
using System;
using System.IO;
using QlmLicenseLib;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class AdminSyncRepliesTests
    {
        // A refused upload, setting, user account change, user data change, data set restore or e-mail template transfer
        // reaches the caller as a failure. Their replies stood under roots of their own (UploadAffiliates, error_details,
        // SetServerPropertyResult, DeleteUserAccountResult, SetUserData, UpdateDataSetEx, UploadEmailTemplates ...), which
        // ParseResults does not read, and the uploads, settings and user accounts answered the server's own licence
        // refusal with no error at all (CheckLicense hands it back to be written): a refusal read as success. The agent's
        // restore (BackupJob) and template transfer, the wizard's SetUserData and the portal's SetUserDataInActivationLog
        // take their outcome from these replies.
        [Fact]
        public void RefusedAdminRepliesFail()
        {
            ServerDb.LoadSchema(odbc: true);
            using var licence = ServerHost.KeepLicence();
            ServerHost.RefuseLicence();
            using var factory = ServerHost.Listening(0, "encryptArgs", "false");
            var license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;
            string url = factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi", key = "NOKEY" + Guid.NewGuid().ToString("N");

            Assert.False(license.UploadAffiliates(url, "<Affiliates/>", DateTime.UtcNow, out _), "UploadAffiliates");
            Assert.False(license.UploadOrganizations(url, "<Organizations/>", DateTime.UtcNow, out _), "UploadOrganizations");
            Assert.False(license.UploadVendors(url, "<Vendors/>", DateTime.UtcNow, out _), "UploadVendors");
            Assert.False(license.UploadECommerceProviders(url, "<Providers/>", out _), "UploadECommerceProviders");
            Assert.False(license.UploadComputerProperties(url, "<ComputerProperties/>", out _), "UploadComputerProperties");
            Assert.False(license.UploadServerProperties(url, "<ServerProperties/>", out _), "UploadServerProperties");
            Assert.False(license.UploadServerPropertiesEx(url, "<ServerProperties/>", out _), "UploadServerPropertiesEx");
            Assert.False(license.SetServerProperties(url, "<ServerProperties/>", out _), "SetServerProperties");
            Assert.False(license.SetServerProperty(url, "tests", "refused", "true"), "SetServerProperty");
            var account = new QlmAspService.QlmUserAccount();
            Assert.False(license.UploadUserAccounts(url, "<UserAccounts/>", out _), "UploadUserAccounts");
            Assert.False(license.CreateUserAccount(url, "nobody" + key, account, out _), "CreateUserAccount");
            Assert.False(license.UpdateUserAccount(url, "nobody" + key, account, out _), "UpdateUserAccount");
            Assert.False(license.DeleteUserAccount(url, "nobody" + key, out _), "DeleteUserAccount");
            Assert.False(license.SetUserData(url, key, "data", out string message), "SetUserData");
            Assert.Contains("not valid (test)", message);
            Assert.False(license.SetUserDataInActivationLog(url, key, "PC1", "data", out _), "SetUserDataInActivationLog");

            string file = Path.Combine(Path.GetTempPath(), key + ".gz");
            File.WriteAllText(file, "not a data set");
            try
            {
                Assert.False(license.UpdateDataSet(url, file, "Customers", 100, out _), "UpdateDataSet");
            }
            finally
            {
                File.Delete(file);
            }

            // The e-mail templates are not behind the licence check. Their downloads succeed (over REST the library takes the
            // reply's ZenvoTor element out of the response: under the old roots it found none and read an empty reply, a
            // failure), and a server that encrypts its arguments refuses a plain upload; the agent's template transfer
            // reads both so.
            ILicenseInfo info = new LicenseInfo();
            byte[] templates = null;
            string names = string.Empty;
            Assert.True(license.ParseResults(license.DownloadEmailTemplates(url, string.Empty, ref templates), ref info, ref message), "DownloadEmailTemplates");
            Assert.True(license.ParseResults(license.DownloadEmailTemplatesNames(url, string.Empty, ref names), ref info, ref message), "DownloadEmailTemplatesNames");
            using var encrypting = ServerHost.Listening(0, "encryptArgs", "true");
            url = encrypting.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi";
            Assert.False(license.ParseResults(license.UploadEmailTemplates(url, string.Empty, new byte[] { 1, 2, 3 }), ref info, ref message), "UploadEmailTemplates");
            // A data set file over 1 MiB, whose name holds "%41", is split in batches from the .xml written beside it, and its first
            // batch is refused too (the .xml was read as a URL, "...A.xml": not found, thrown)
            file = Path.Combine(Path.GetTempPath(), key + "%41.gz");
            using (var w = new StreamWriter(new System.IO.Compression.GZipStream(File.Create(file), System.IO.Compression.CompressionLevel.NoCompression)))
                w.Write("<NewDataSet>" + string.Concat(System.Linq.Enumerable.Repeat("<Table><Email>a</Email></Table>", 40000)) + "</NewDataSet>");
            try
            {
                Assert.False(license.UpdateDataSet(url, file, "Customers", 1000, out message), "UpdateDataSet in batches");
                Assert.Contains("ERROR READING POST", message);
            }
            finally
            {
                foreach (string left in Directory.GetFiles(Path.GetTempPath(), key + "*")) File.Delete(left);
            }
        }

        // A data set upload that the server answers with an error whose body holds braces (a JSON reply) fails with that
        // reply in the message (the message was read as a format string, and its FormatException left the call).
        [Fact]
        public void UploadAnsweredWithJsonErrorFails()
        {
            int port = OnThisMachine.FreePort();
            using var server = new System.Net.HttpListener();
            server.Prefixes.Add($"http://127.0.0.1:{port}/");
            server.Start();
            _ = System.Threading.Tasks.Task.Run(() => { while (true) { var c = server.GetContext(); c.Response.StatusCode = 500;
                c.Response.Close(System.Text.Encoding.UTF8.GetBytes("{\"title\":\"refused\"}"), false); } });
            var license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".gz");
            File.WriteAllText(file, "not a data set");
            try
            {
                Assert.False(license.UpdateDataSet($"http://127.0.0.1:{port}/api/v1/QlmApi", file, "Customers", 100, out string message));
                Assert.Contains("refused", message);
            }
            finally
            {
                File.Delete(file);
            }
        }

        // An e-mail template upload that stores nothing (here the server's database cannot be opened; also a
        // package it cannot read) answers the manager's false, not an empty reply, which the library reads as success.
        [Fact]
        public void TemplateUploadThatStoresNothingFails()
        {
            ServerDb.LoadSchema(odbc: true);
            using var factory = ServerHost.Listening(0, "encryptArgs", "false", "QlmWebServiceSettings:ConnectionString",
                ServerDb.OdbcConnectionString.Replace("Password=qlm", "Password=wrong"));
            var license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;
            ILicenseInfo info = new LicenseInfo();
            string message = string.Empty;

            Assert.False(license.ParseResults(license.UploadEmailTemplates(factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi",
                string.Empty, new byte[] { 1, 2, 3 }), ref info, ref message));
        }

        // The template download and the download of their names answer the manager's false the same way (here
        // the database cannot be opened), not no templates as an empty reply and no names as "Success".
        [Fact]
        public void TemplateDownloadThatReadsNothingFails()
        {
            ServerDb.LoadSchema(odbc: true);
            using var factory = ServerHost.Listening(0, "encryptArgs", "false", "QlmWebServiceSettings:ConnectionString",
                ServerDb.OdbcConnectionString.Replace("Password=qlm", "Password=wrong"));
            var license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;
            string url = factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi";
            ILicenseInfo info = new LicenseInfo();
            string message = string.Empty, names = string.Empty;
            byte[] templates = null;

            Assert.False(license.ParseResults(license.DownloadEmailTemplates(url, string.Empty, ref templates), ref info, ref message));
            Assert.False(license.ParseResults(license.DownloadEmailTemplatesNames(url, string.Empty, ref names), ref info, ref message));
        }

        // A template whose logo is inline (a data: image, as the mailer takes it) is uploaded whole. The
        // schema's 64 KB body refused it, and the upload answered success without it.
        [Fact]
        public void UploadedTemplateKeepsItsInlineImage()
        {
            ServerDb.LoadSchema(odbc: true);
            using var factory = ServerHost.Listening(0, "encryptArgs", "false");
            var license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;
            string folder = Directory.CreateTempSubdirectory("templates").FullName, package = folder + ".pkg";
            byte[] logo = new byte[60000];
            Random.Shared.NextBytes(logo);
            string body = "<html><head>Your licence</head><body><img src=\"data:image/png;base64," + Convert.ToBase64String(logo) + "\"/></body></html>";
            File.WriteAllText(Path.Combine(folder, "LogoMail.html"), body);
            try
            {
                Assert.True(new QlmServerUtils.QlmEmailTemplatesMgr(new QlmServerHelper.QlmContext(ServerDb.OdbcConnectionString), "ek", string.Empty)
                    .PackageEmailTemplates(package, folder));
                ILicenseInfo info = new LicenseInfo();
                string message = string.Empty;
                Assert.True(license.ParseResults(license.UploadEmailTemplates(factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi",
                    string.Empty, File.ReadAllBytes(package)), ref info, ref message), message);
                Assert.True(Equals(body, ServerDb.Scalar("SELECT EmailBody FROM EmailTemplates WHERE TemplateName='LogoMail.html'")), "template not stored whole");
                // nor the package's relationships part with it (stored as a template named .rels)
                Assert.Null(ServerDb.Scalar("SELECT EmailBody FROM EmailTemplates WHERE TemplateName='.rels'"));
                // and listed by its name
                string names = string.Empty;
                license.DownloadEmailTemplatesNames(factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi", string.Empty, ref names);
                Assert.Contains(",LogoMail,", "," + names + ",");
                // A name holding ".html" before its end is listed whole (not cut by five characters: "Renewal.htm")
                ServerDb.Scalar("INSERT INTO EmailTemplates (TemplateName, EmailSubject, EmailBody) VALUES ('Renewal.html.old', 'Old', 'Old')");
                license.DownloadEmailTemplatesNames(factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi", string.Empty, ref names);
                Assert.Contains(",Renewal.html.old,", "," + names + ",");
                // A template whose name holds '#' is in the download (its name was read as a part URI), so
                // uploading the download back keeps it
                ServerDb.Scalar("INSERT INTO EmailTemplates (TemplateName, EmailSubject, EmailBody) VALUES (@n, @s, @b)",
                    ("@n", "Invoice #2.html"), ("@s", "Invoice"), ("@b", "Dear you"));
                byte[] templates = null;
                license.DownloadEmailTemplates(factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi", string.Empty, ref templates);
                license.UploadEmailTemplates(factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi", string.Empty, templates);
                Assert.True(Equals("Dear you", ServerDb.Scalar("SELECT EmailBody FROM EmailTemplates WHERE TemplateName=@n", ("@n", "Invoice #2.html"))), "template lost");
                // A template file whose name holds '#' is in the folder's package (its path was read as a part
                // URI), so its upload keeps it
                File.WriteAllText(Path.Combine(folder, "C#.html"), "Dear C#");
                Assert.True(new QlmServerUtils.QlmEmailTemplatesMgr(new QlmServerHelper.QlmContext(ServerDb.OdbcConnectionString), "ek", string.Empty)
                    .PackageEmailTemplates(package, folder));
                license.UploadEmailTemplates(factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi", string.Empty, File.ReadAllBytes(package));
                Assert.True(Equals("Dear C#", ServerDb.Scalar("SELECT EmailBody FROM EmailTemplates WHERE TemplateName=@n", ("@n", "C#.html"))), "template file lost");
                // Its subject is its title (the head's whole text was read: line breaks and style rules mailed in it)
                File.WriteAllText(Path.Combine(folder, "Titled.html"), "<html><head>\n<title>Your key</title><style>p { color: navy; }</style>\n</head></html>");
                new QlmServerUtils.QlmEmailTemplatesMgr(new QlmServerHelper.QlmContext(ServerDb.OdbcConnectionString), "ek", string.Empty).PackageEmailTemplates(package, folder);
                license.UploadEmailTemplates(factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi", string.Empty, File.ReadAllBytes(package));
                Assert.True(Equals("Your key", ServerDb.Scalar("SELECT EmailSubject FROM EmailTemplates WHERE TemplateName=@n", ("@n", "Titled.html"))), "subject");
                // A damaged package leaves the stored templates (they were deleted before it was opened)
                license.UploadEmailTemplates(factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi", string.Empty, new byte[] { 1, 2, 3 });
                Assert.True(Equals("Your key", ServerDb.Scalar("SELECT EmailSubject FROM EmailTemplates WHERE TemplateName=@n", ("@n", "Titled.html"))), "templates lost");
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM EmailTemplates WHERE TemplateName IN ('LogoMail.html', '.rels', 'Renewal.html.old', @a, @b, @c)", ("@a", "Invoice #2.html"), ("@b", "C#.html"), ("@c", "Titled.html"));
                Directory.Delete(folder, true);
                File.Delete(package);
            }
        }

        // The mobile app's session reset answers its helpers' "Query failed" (here the ASP.NET user store, which
        // it opens with SqlConnection, cannot be opened), not "Sessions reset successfully" for no session reset.
        [Fact]
        public void SessionResetThatResetsNothingFails()
        {
            ServerDb.LoadSchema(odbc: true);
            using var licence = ServerHost.KeepLicence(true);
            using var factory = ServerHost.Listening(0, "encryptArgs", "false");
            var license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;
            var admin = new QlmAdminLicense(license);
            admin.WebServiceUtils.EncryptArgs = false;

            Assert.False(admin.MobileAppResetSessions(factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi",
                "nobody", out string message), message);
        }
    }
}
