using System;
using System.Threading.Tasks;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class PaymotionKeyRequestTests
    {
        // The key request of a Paymotion subscription order (orderNumber, subscriptionID) stores the key with the
        // subscription as its receipt id, by which renewals, revocations and maintenance plans find the order's keys
        // (GetActivationKeysFromReceiptID); behind the server's licence check (set by the test). The provider's renewal
        // (RenewSubscriptionHttp) of such a key made permanent, with a plan, answers the plan renewal's own reply (was empty).
        [Fact]
        public async Task KeyIsStoredWithTheOrdersReceiptId() => await ProviderOrder("paymotion", async (client, vendor, product) =>
        {
            string reply = await client.GetStringAsync($"/GetActivationKeyWithExpiryDate?is_vendor={vendor}&is_productid={product}" +
                $"&is_majorversion=1&is_minorversion=0&orderNumber=O-{vendor}&subscriptionID=S-{vendor}");
            Assert.Equal("S-" + vendor, Convert.ToString(ServerDb.Scalar("SELECT ReceiptID FROM LicenseKeys WHERE OrderID=@o",
                ("@o", "O-" + vendor))));
            Assert.StartsWith(Convert.ToString(ServerDb.Scalar("SELECT ActivationKey FROM LicenseKeys WHERE OrderID=@o", ("@o", "O-" + vendor))), reply);
            ServerDb.Scalar("UPDATE LicenseKeys SET LicenseModel=@m, MaintenanceRenewalDate=@d WHERE OrderID=@o",
                ("@m", 1), ("@d", new DateTime(2027, 1, 1)), ("@o", "O-" + vendor));
            Assert.Contains("RenewMaintenancePlan", await client.GetStringAsync($"/RenewSubscriptionHttp?is_vendor={vendor}&subscriptionID=S-{vendor}"));
            // A plan tag in capitals (tagValues IS_MAINTENANCE_PLAN=12) gives the key its plan under tr-TR too (the culture's case rules)
            var tagged = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, $"/GetActivationKeyWithExpiryDate?is_vendor={vendor}" +
                $"&is_productid={product}&is_majorversion=1&is_minorversion=0&orderNumber=T-{vendor}&tagValues=IS_MAINTENANCE_PLAN%3D12");
            tagged.Headers.Add("X-QLM-Culture", "tr-TR");
            await client.SendAsync(tagged);
            Assert.IsType<DateTime>(ServerDb.Scalar("SELECT MaintenanceRenewalDate FROM LicenseKeys WHERE OrderID=@o", ("@o", "T-" + vendor)));
            // A licence model in capitals (is_licensemodel=TRIAL) gives the key its model under tr-TR too (not -1)
            tagged = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, $"/GetActivationKeyWithExpiryDate?is_vendor={vendor}" +
                $"&is_productid={product}&is_majorversion=1&is_minorversion=0&orderNumber=M-{vendor}&is_licensemodel=TRIAL");
            tagged.Headers.Add("X-QLM-Culture", "tr-TR");
            await client.SendAsync(tagged);
            Assert.Equal(2, Convert.ToInt32(ServerDb.Scalar("SELECT LicenseModel FROM LicenseKeys WHERE OrderID=@o", ("@o", "M-" + vendor))));
            // An UltraCart order's options in capitals (IS_FEATURES=0:1, MAINTENANCE_PLAN) give features and plan under tr-TR too
            ServerDb.Scalar("INSERT INTO CommerceProviders (Name, Enabled, PwdEncrypted) VALUES (@n, 1, 0)", ("@n", "ultracart" + vendor));
            string uo = DateTime.UtcNow.Ticks.ToString(), md5 = Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(uo)));
            await client.SendAsync(new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, $"/GetActivationKeyWithExpiryDate?is_vendor=ultracart{vendor}" +
                $"&is_productid={product}&is_majorversion=1&is_minorversion=0") { Headers = { { "X-QLM-Culture", "tr-TR" } }, Content = new System.Net.Http.StringContent(
                $"<activationCodeRequest><orderId>{uo}</orderId><md5Secret>{md5}</md5Secret><options><option><name>IS_FEATURES=0:1</name><value/></option>" +
                "<option><name>MAINTENANCE_PLAN</name><value>yes</value></option></options></activationCodeRequest>") });
            ServerDb.Scalar("DELETE FROM CommerceProviders WHERE Name=@n", ("@n", "ultracart" + vendor));
            Assert.Equal("0:1;|1", ServerDb.Scalar("SELECT CONCAT(Features, '|', MaintenanceRenewalDate IS NOT NULL) FROM LicenseKeys WHERE OrderID=@o", ("@o", uo)));
            // The order's next subscription date reaches its key request as that date (a server under th-TH
            // wrote it in its own calendar, 2573-06-01, which the key request reads as a Gregorian year)
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("th-TH");
            try { reply = new Brilanor.Paymotion(new QlmServerHelper.QlmContext(ServerDb.OdbcConnectionString)).WebHookHandler("<order id='7' ref='R'>" +
                "<event status_code='SA'/><products><item sku='1' quantity='1' next_expected_date='2030-06-01 00:00:00'><recurring/></item>" +
                "</products></order>", null, out _, out _).Find(a => a.name == "GetActivationKey").nvc["is_expdate"]; }
            finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
            Assert.Equal("2030-06-01", reply);
            // so does a 2Checkout (Avangate) order's licence end (th-TH wrote 2573-06-01)
            string ipn = "REFNO=R&ORDERSTATUS=COMPLETE&IPN_DATE=1&IPN_PID[]=1&IPN_PNAME[]=P&IPN_QTY[]=1&IPN_LICENSE_TYPE[]=R&IPN_LICENSE_REF[]=L&IPN_LICENSE_EXP[]=2030-06-01 00:00:00";
            ipn += "&SIGNATURE_SHA2_256=" + Convert.ToHexString(System.Security.Cryptography.HMACSHA256.HashData("k"u8.ToArray(), System.Text.Encoding.UTF8.GetBytes(
                string.Concat(System.Linq.Enumerable.Select(ipn.Split('&'), f => f.Split('=')[1].Length + f.Split('=')[1]))))).ToLowerInvariant();
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("th-TH");
            try { reply = new Brilanor.Avangate(new QlmServerHelper.QlmContext(ServerDb.OdbcConnectionString)) { ProviderSharedKey = "k" }
                .WebHookHandler(ipn, null, out _, out _).Find(a => a.name == "GetActivationKey").nvc["is_expdate"]; }
            finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
            Assert.Equal("2030-06-01", reply);
            // An authorized (PAYMENT_AUTHORIZED) order under tr-TR is taken as complete (its status was lower-cased in the culture)
            ipn = ipn.Remove(ipn.IndexOf("&SIGNATURE")).Replace("COMPLETE", "PAYMENT_AUTHORIZED");
            ipn += "&SIGNATURE_SHA2_256=" + Convert.ToHexString(System.Security.Cryptography.HMACSHA256.HashData("k"u8.ToArray(), System.Text.Encoding.UTF8.GetBytes(
                string.Concat(System.Linq.Enumerable.Select(ipn.Split('&'), f => f.Split('=')[1].Length + f.Split('=')[1]))))).ToLowerInvariant();
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("tr-TR");
            try { reply = new Brilanor.Avangate(new QlmServerHelper.QlmContext(ServerDb.OdbcConnectionString)) { ProviderSharedKey = "k" }
                .WebHookHandler(ipn, null, out _, out _).Find(a => a.name == "GetActivationKey")?.nvc["quantity"]; }
            finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
            Assert.Equal("1", reply);
            // An order whose product name has a letter outside ASCII (Café), signed with each value's length in UTF-8
            // bytes, gives its key request (the length was counted in characters, and the order was refused)
            ipn = "REFNO=R3&ORDERSTATUS=COMPLETE&IPN_DATE=1&IPN_PID[]=1&IPN_PNAME[]=Café&IPN_QTY[]=1&IPN_LICENSE_TYPE[]=R&IPN_LICENSE_REF[]=L&IPN_LICENSE_EXP[]=2030-06-01 00:00:00";
            ipn += "&SIGNATURE_SHA2_256=" + Convert.ToHexString(System.Security.Cryptography.HMACSHA256.HashData("k"u8.ToArray(), System.Text.Encoding.UTF8.GetBytes(
                string.Concat(System.Linq.Enumerable.Select(ipn.Split('&'), f => System.Text.Encoding.UTF8.GetByteCount(f.Split('=')[1]) + f.Split('=')[1]))))).ToLowerInvariant();
            Assert.Contains(new Brilanor.Avangate(new QlmServerHelper.QlmContext(ServerDb.OdbcConnectionString)) { ProviderSharedKey = "k" }
                .WebHookHandler(ipn, null, out _, out _), a => a.name == "GetActivationKey");
            // A cart of two whose first item has no licence fields (empty type, reference and end, one entry per
            // item) gives each key its own end (the lists dropped their empty entries: the first took the second's)
            ipn = "REFNO=R2&ORDERSTATUS=COMPLETE&IPN_DATE=1&IPN_PID[]=1&IPN_PID[]=2&IPN_PNAME[]=P&IPN_PNAME[]=Q&IPN_QTY[]=1&IPN_QTY[]=1&IPN_LICENSE_TYPE[]=" +
                "&IPN_LICENSE_TYPE[]=R&IPN_LICENSE_REF[]=&IPN_LICENSE_REF[]=L&IPN_LICENSE_EXP[]=&IPN_LICENSE_EXP[]=2030-06-01 00:00:00";
            ipn += "&SIGNATURE_SHA2_256=" + Convert.ToHexString(System.Security.Cryptography.HMACSHA256.HashData("k"u8.ToArray(), System.Text.Encoding.UTF8.GetBytes(
                string.Concat(System.Linq.Enumerable.Select(ipn.Split('&'), f => f.Split('=')[1].Length + f.Split('=')[1]))))).ToLowerInvariant();
            Assert.Equal(new[] { null, "2030-06-01" }, new Brilanor.Avangate(new QlmServerHelper.QlmContext(ServerDb.OdbcConnectionString)) { ProviderSharedKey = "k" }
                .WebHookHandler(ipn, null, out _, out _).FindAll(a => a.name == "GetActivationKey").ConvertAll(a => a.nvc["is_expdate"]));
            // so does a Stripe subscription's period end, on its first invoice and on a renewal (th-TH: 2573-06-01)
            using var api = new System.Net.HttpListener(); int port = OnThisMachine.FreePort(); api.Prefixes.Add($"http://127.0.0.1:{port}/"); api.Start();
            _ = Task.Run(() => { while (true) { var c = api.GetContext(); c.Response.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes(c.Request.Url.AbsolutePath
                .Contains("/subscriptions/") ? "{\"id\":\"s\",\"items\":{\"data\":[{\"current_period_end\":1906502400,\"plan\":{\"product\":\"p\"}}]}}" : "{\"metadata\":{}}")); c.Response.Close(); } });
            Stripe.StripeConfiguration.ApiKey = "k"; Stripe.StripeConfiguration.StripeClient = new Stripe.StripeClient("k", apiBase: $"http://127.0.0.1:{port}");
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("th-TH");
            try { foreach (string reason in new[] { "subscription_create", "subscription_cycle" }) Assert.Equal("2030-06-01", new Brilanor.QlmStripe(new QlmServerHelper.QlmContext(
                ServerDb.OdbcConnectionString)) { ProviderApiKey = "k" }.WebHookHandler("{\"data\":{\"object\":{\"object\":\"invoice\",\"customer\":\"c\",\"billing_reason\":\"" + reason +
                "\",\"subscription\":\"s\"}}}", null, out _, out _).Find(a => a.nvc?["is_expdate"] != null).nvc["is_expdate"]); }
            finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
            // A key request whose plan tag is empty gets its key, with no plan (the tag's read threw: error 3000)
            Assert.Contains("<ActivationKey>", await client.GetStringAsync($"/GetActivationKeyWithExpiryDate?is_vendor={vendor}" +
                $"&is_productid={product}&is_majorversion=1&is_minorversion=0&tagValues=is_maintenance_plan%3D"));
            // so does a Stripe key request: no plan (its tag read threw; read behind its extension licence)
            var stripe = new Microsoft.AspNetCore.Http.DefaultHttpContext(); stripe.Request.QueryString = new("?tagValues=is_maintenance_plan=");
            Assert.Equal(0, new Brilanor.QlmStripe(new QlmServerHelper.QlmContext(ServerDb.OdbcConnectionString), stripe).MaintenancePlan);
            // The route on the signed list: a request signed (HMAC-SHA256, the row's API key, of its URL and its
            // other headers) is taken (the hash header was put in the text it signs, and it was refused).
            ServerDb.Scalar("UPDATE CommerceProviders SET ApiKey='k' WHERE Name=@n", ("@n", vendor));
            ServerDb.SetProperty("Method Security", "Forbidden Methods", "GetActivationKeyWithExpiryDate");
            try
            {
                string url = $"/GetActivationKeyWithExpiryDate?is_vendor={vendor}&is_productid={product}&is_majorversion=1&is_minorversion=0&orderNumber=H-{vendor}";
                var signed = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url);
                signed.Headers.Add("TimeStampHeader", DateTime.UtcNow.ToString("s"));
                signed.Headers.Add("AuthHashHeader", Convert.ToHexString(System.Security.Cryptography.HMACSHA256.HashData("k"u8.ToArray(),
                    System.Text.Encoding.UTF8.GetBytes("http://localhost" + url + "&Host=localhost"))));
                await client.SendAsync(signed);
                Assert.Equal(1L, ServerDb.Scalar("SELECT COUNT(*) FROM LicenseKeys WHERE OrderID=@o", ("@o", "H-" + vendor)));
            }
            finally { ServerDb.Scalar("DELETE FROM ServerProperties WHERE Category='Method Security'"); }
            // With allowCustomerInfoOverwrite off, the order's customer update of a known e-mail is refused
            // (the setting was read as property "true" in category "allowCustomerInfoOverwrite": always on)
            string customer = $"/UpdateUserInformation?commerceProvider={vendor}&email={vendor}@example.test&name=Ann";
            await client.GetStringAsync(customer);
            ServerDb.SetProperty("", "allowCustomerInfoOverwrite", "false");
            try { Assert.Contains("<errorCode>1901</errorCode>", await client.GetStringAsync(customer + "&City=York")); }
            finally { ServerDb.Scalar("DELETE FROM ServerProperties WHERE PropertyName='allowCustomerInfoOverwrite'"); }
        });

        // The compact user_text form of the key request ("pid=..&mj=..&sa=N") asks for single-activation keys as
        // is_usemultipleactivationskey=N does: the order of 3 gets a key of one seat (its "sa" value was stored under a
        // key nothing reads, so the key took the 3 seats).
        [Fact]
        public async Task CompactUserTextAsksForSingleActivationKeys() => await ProviderOrder("paymotion", async (client, vendor, product) =>
        {
            string order = "O-" + vendor;
            await client.GetStringAsync($"/GetActivationKeyWithExpiryDate?is_vendor={vendor}&is_quantity=3&orderNumber={order}" +
                "&user_text=" + Uri.EscapeDataString($"pid={product}&mj=1&mn=0&sa=N"));
            Assert.Equal(1, Convert.ToInt32(ServerDb.Scalar("SELECT NumLicenses FROM LicenseKeys WHERE OrderID=@o", ("@o", order))));
            // The plain field's "false" (the form of the request's other flags) is read as false (not as not set: 3 seats).
            await client.GetStringAsync($"/GetActivationKeyWithExpiryDate?is_vendor={vendor}&is_quantity=3&orderNumber={order}F" +
                $"&is_productid={product}&is_majorversion=1&is_minorversion=0&is_usemultipleactivationskey=false");
            Assert.Equal(1, Convert.ToInt32(ServerDb.Scalar("SELECT NumLicenses FROM LicenseKeys WHERE OrderID=@o", ("@o", order + "F"))));
            // A compact value holding "=" (user data "tier=gold", Base64 padding) is stored whole, as the
            // plain is_userdata1 stores it (it was cut at its first "=": "tier").
            await client.GetStringAsync($"/GetActivationKeyWithExpiryDate?is_vendor={vendor}&orderNumber={order}U" +
                "&user_text=" + Uri.EscapeDataString($"pid={product}&mj=1&mn=0&ud=tier=gold"));
            Assert.Equal("tier=gold", ServerDb.Scalar("SELECT UserData1 FROM LicenseKeys WHERE OrderID=@o", ("@o", order + "U")));
        });

        // A key request refused by the server's own licence (the state the test's call leaves) answers the refusal,
        // which the order's sender reads (the refusal was lost: the error was written before the result root, and threw).
        [Fact]
        public async Task KeyRequestRefusedByTheServersLicenceIsAnswered()
        {
            ServerDb.LoadSchema();
            int product = RestRoutesTests.NewProduct();
            using var licence = ServerHost.KeepLicence();
            using var factory = ServerHost.Create("defaultQlmVersion", "6.0.00");
            using var client = factory.CreateClient();
            ZallaTra.ZallaTraFactory.Initialize("odbc");
            ServerHost.RefuseLicence();
            string order = "O-" + Guid.NewGuid().ToString("N");
            string reply = await client.GetStringAsync($"/GetActivationKeyWithExpiryDate?is_productid={product}" +
                $"&is_majorversion=1&is_minorversion=0&orderNumber={order}");
            Assert.Contains("The license of the license server is not valid (test).", reply);
        }

        /// <summary>An enabled CommerceProviders row of the provider's kind, a product and the server behind its licence check (the test's own call).</summary>
        internal static async Task ProviderOrder(string provider, Func<System.Net.Http.HttpClient, string, int, Task> body)
        {
            ServerDb.LoadSchema();
            string vendor = provider + Guid.NewGuid().ToString("N").Substring(0, 8);
            ServerDb.Scalar("INSERT INTO CommerceProviders (Name, Enabled, PwdEncrypted) VALUES (@n, 1, 0)", ("@n", vendor));
            int product = RestRoutesTests.NewProduct();
            using var licence = ServerHost.KeepLicence();
            try
            {
                using var factory = ServerHost.Create("defaultQlmVersion", "6.0.00");
                using var client = factory.CreateClient();
                ZallaTra.ZallaTraFactory.Initialize("odbc");
                QlmWebService.Global.licenseValid = true;
                await body(client, vendor, product);
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM CommerceProviders WHERE Name=@n", ("@n", vendor));
            }
        }
    }
}
