using System;
using Brilanor;
using QlmServerHelper;
using QlmServerUtils;
using Xunit;

namespace Qlm.Tests.Server
{
    [Collection("ZallaTraEngine")]
    public class ProviderCreatorTests
    {
        // E-commerce order webhooks: the provider named by the order is loaded from the CommerceProviders table
        // (MariaDB) with its settings and created by QlmProviderCreator; a provider that is not enabled is refused.
        [Fact]
        public void EnabledProviderIsCreatedWithItsSettingsAndADisabledOneRefused()
        {
            ServerDb.LoadSchema(odbc: true);
            string id = Guid.NewGuid().ToString("N").Substring(0, 8);
            const string insert = "INSERT INTO CommerceProviders (Name, Enabled, Url, ApiKey, PwdEncrypted) VALUES (@n, @e, @u, @k, 0)";
            ServerDb.Scalar(insert, ("@n", "fastspring" + id), ("@e", 1), ("@u", "http://127.0.0.1/fs"), ("@k", "key-" + id));
            ServerDb.Scalar(insert, ("@n", "shareit" + id), ("@e", 0), ("@u", "http://127.0.0.1/si"), ("@k", "si"));
            var context = new QlmContext(ServerDb.OdbcConnectionString);

            ECommerceProvider provider = new QlmProviderCreator().GetECommerceProvider(context, null, "fastspring" + id, true);

            Assert.IsType<FastSpring>(provider);
            Assert.Equal("key-" + id, provider.ProviderApiKey);
            Assert.Equal("http://127.0.0.1/fs", provider.ProviderUrl);
            var refused = Assert.Throws<Exception>(() => new QlmProviderCreator().GetECommerceProvider(context, null, "shareit" + id, true));
            Assert.Contains("not enabled", refused.Message);
            ServerDb.Scalar("UPDATE CommerceProviders SET Enabled=1 WHERE Name=@n", ("@n", "shareit" + id));
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("tr-TR");
            try { Assert.IsType<ShareIt>(new QlmProviderCreator().GetECommerceProvider(context, null, "shareit" + id, true)); }
            finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
        }

        // A provider whose stored password is marked encrypted but cannot be decrypted keeps the encrypted flag, so its
        // stored text is not taken for a plain password.
        [Fact]
        public void PasswordThatFailsToDecryptStaysMarkedEncrypted()
        {
            ServerDb.LoadSchema(odbc: true);
            string name = "fastspring" + Guid.NewGuid().ToString("N").Substring(0, 8);
            ServerDb.Scalar("INSERT INTO CommerceProviders (Name, Enabled, Pwd, PwdEncrypted) VALUES (@n, 1, 'plain text', 1)", ("@n", name));
            var mgr = new QlmProvidersMgr(ServerDb.OdbcConnectionString);
            var log = new System.Text.StringBuilder();

            mgr.InitializeCommerceProviders(true, ref log);

            Assert.True(mgr.FindProvider(name).PwdEncrypted);
        }

        // An order's product link packs its arguments in user_text: one left empty (no user data) no longer loses the
        // arguments after it (the product and its version).
        [Fact]
        public void OrderArgumentsAfterAnEmptyOneAreRead()
        {
            var http = new Microsoft.AspNetCore.Http.DefaultHttpContext();
            http.Request.QueryString = new Microsoft.AspNetCore.Http.QueryString("?user_text=" + Uri.EscapeDataString("ud=&pid=7&mj=2"));
            string error = string.Empty;

            System.Collections.Hashtable arguments = QlmProvider.ParseUrl(http, "yyyy-MM-dd", ref error);

            Assert.Equal(7, arguments["is_productid"]);
            Assert.Equal(2, arguments["is_majorversion"]);
        }
    }
}
