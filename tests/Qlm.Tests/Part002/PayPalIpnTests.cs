using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class PayPalIpnTests
    {
        // Job 15: a PayPal notification posted to api/PayPalIpn/notify is sent back for verification to the verify URL
        // (server property paypal/paypalUrl, here a listener on this machine answering VERIFIED); the verified order's
        // item is mapped to its product arguments (a server property named as the item number) and handed to the key
        // request of the licence server (paypal/qlmWebServiceUrl). The steps are read from the IPN's event log. A cart's item
        // whose arguments name their own quantity is requested too (it was dropped, so no key and no line in the order mail).
        [Fact]
        public async Task VerifiedNotificationMapsItsItemToTheKeyRequest()
        {
            ServerDb.LoadSchema();
            string id = Guid.NewGuid().ToString("N").Substring(0, 8);
            int port = OnThisMachine.FreePort();
            using var verify = new HttpListener();
            verify.Prefixes.Add($"http://127.0.0.1:{port}/");
            verify.Start();
            Task<string> verified = Task.Run(() =>
            {
                var ctx = verify.GetContext();
                string posted = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                byte[] answer = System.Text.Encoding.ASCII.GetBytes("VERIFIED");
                ctx.Response.OutputStream.Write(answer, 0, answer.Length);
                ctx.Response.Close();
                _ = Task.Run(() => { for (int i = 0; i < 6; i++) { var cart = verify.GetContext(); cart.Response.OutputStream.Write(System.Text.Encoding.ASCII.GetBytes(i != 2 ? "VERIFIED" : "INVALID")); cart.Response.Close(); } });
                return posted;
            });
            var properties = new[] { ("paypal", "paypalUrl", $"http://127.0.0.1:{port}/"), ("paypal", "qlmWebServiceUrl", "http://127.0.0.1:9/api/v1/QlmApi"),
                ("paypal", "paypalLoggingLevel", "15"), ("", "IPN-" + id, $"&is_productid=42&is_majorversion=1&is_minorversion=0&is_userdata1={id}"),
                ("", "IPN-Q" + id, "&is_productid=43&is_quantity=5"), ("", "IPN-O'" + id, "&is_productid=44"),
                ("", "IPN-T" + id, $"&is_productid=45&is_emailcancel=T{id}.html") };
            foreach (var (category, name, _) in properties)
                ServerDb.Scalar("DELETE FROM ServerProperties WHERE Category=@c AND PropertyName=@n", ("@c", category), ("@n", name));
            foreach (var (category, name, value) in properties)
                ServerDb.Scalar("INSERT INTO ServerProperties (Category, PropertyName, PropertyValue, PropertyType) VALUES (@c, @n, @v, 'string')",
                    ("@c", category), ("@n", name), ("@v", value));
            long lastEvent = Convert.ToInt64(ServerDb.Scalar("SELECT COALESCE(MAX(ID), 0) FROM EventLog"));
            try
            {
                using var factory = ServerHost.Create();
                using var client = factory.CreateClient();
                string form = $"txn_type=web_accept&payment_status=Completed&txn_id=TXN-{id}&payer_email=buyer%40example.test" +
                    $"&business=seller%40example.test&item_name=Pro&item_number=IPN-{id}&quantity=2";

                var response = await client.PostAsync("/api/PayPalIpn/notify", new StringContent(form, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded"));

                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                Assert.Equal("cmd=_notify-validate&" + form, await verified);
                string Logged(int eventId) => Convert.ToString(ServerDb.Scalar(
                    "SELECT Details FROM EventLog WHERE Source='QlmPaypalIpn' AND EventID=@e AND ID>@id ORDER BY ID LIMIT 1", ("@e", eventId), ("@id", lastEvent)));
                Assert.Equal("Paypal response:VERIFIED", Logged(30));
                string keyRequest = Logged(104);
                Assert.Contains("/GetActivationKeyWithExpiryDate?is_vendor=paypal", keyRequest);
                Assert.Contains($"&is_productid=42&is_majorversion=1&is_minorversion=0&is_userdata1={id}&is_quantity=2", keyRequest);
                lastEvent = Convert.ToInt64(ServerDb.Scalar("SELECT MAX(ID) FROM EventLog"));
                await client.PostAsync("/api/PayPalIpn/notify", new StringContent($"txn_type=cart&payment_status=Completed&txn_id=TXN-Q{id}&item_name1=Pro&item_number1=IPN-Q{id}",
                    System.Text.Encoding.UTF8, "application/x-www-form-urlencoded"));
                Assert.EndsWith("&is_productid=43&is_quantity=5", Logged(104));
                // An item number holding a quote finds its property (the quote was doubled for a parameter).
                lastEvent = Convert.ToInt64(ServerDb.Scalar("SELECT MAX(ID) FROM EventLog"));
                await client.PostAsync("/api/PayPalIpn/notify", new StringContent($"txn_type=web_accept&payment_status=Completed&txn_id=TXN-O{id}&item_number=IPN-O%27{id}",
                    System.Text.Encoding.UTF8, "application/x-www-form-urlencoded"));
                Assert.Contains("&is_productid=44", Logged(104));
                // A notification PayPal does not verify asks for no key
                lastEvent = Convert.ToInt64(ServerDb.Scalar("SELECT MAX(ID) FROM EventLog"));
                await client.PostAsync("/api/PayPalIpn/notify", new StringContent(form.Replace("TXN-", "TXN-I"),
                    System.Text.Encoding.UTF8, "application/x-www-form-urlencoded"));
                Assert.Equal("Paypal response:INVALID", Logged(30));
                Assert.Equal(string.Empty, Logged(104));
                // nor does a verified payment still pending
                lastEvent = Convert.ToInt64(ServerDb.Scalar("SELECT MAX(ID) FROM EventLog"));
                await client.PostAsync("/api/PayPalIpn/notify", new StringContent(form.Replace("TXN-", "TXN-P").Replace("Completed", "Pending"),
                    System.Text.Encoding.UTF8, "application/x-www-form-urlencoded"));
                Assert.Equal("Paypal response:VERIFIED", Logged(30));
                Assert.Equal(string.Empty, Logged(104));
                // A tag typed in capitals is filled under a Turkish culture too (its I was compared with the
                // culture's dotted i: the cancellation mail kept %QUANTITY% in its subject, head and item)
                ServerDb.Scalar("INSERT INTO EmailTemplates (TemplateName, EmailSubject, EmailBody) VALUES (@t, 'S %QUANTITY%', " +
                    "'H %QUANTITY% %ItemTemplate%I %QUANTITY% %QUANTITY1%%ItemTemplate%')", ("@t", $"T{id}.html"));
                var smtp = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
                smtp.Start();
                foreach (var (name, value) in new[] { ("smtpServer", "127.0.0.1"), ("smtpPort", ((IPEndPoint)smtp.LocalEndpoint).Port.ToString()), ("smtpEnableSSL", "false") })
                    ServerDb.SetProperty("smtp", name, value);
                Task<string> mail = OnThisMachine.TakeOneMail(smtp);
                var cancel = new HttpRequestMessage(HttpMethod.Post, "/api/PayPalIpn/notify") { Content = new StringContent($"txn_type=subscr_cancel&subscr_id=S{id}" +
                    $"&payer_email=buyer%40example.test&business=seller%40example.test&item_number=IPN-T{id}&quantity=2", System.Text.Encoding.UTF8, "application/x-www-form-urlencoded") };
                cancel.Headers.Add("X-QLM-Culture", "tr-TR");
                await client.SendAsync(cancel);
                Assert.True(mail.Wait(15000));
                Assert.Contains("Subject: S 2", mail.Result);
                Assert.Contains("H 2 I 2 1<br/>", mail.Result);
                // A refund's key look-up logs the argument it sends, not the subscription id (none here)
                lastEvent = Convert.ToInt64(ServerDb.Scalar("SELECT MAX(ID) FROM EventLog"));
                await client.PostAsync("/api/PayPalIpn/notify", new StringContent($"txn_type=web_accept&payment_status=Refunded&parent_txn_id=TXN-{id}" +
                    $"&item_number=IPN-{id}", System.Text.Encoding.UTF8, "application/x-www-form-urlencoded"));
                Assert.Equal($"Looking for license with query: TXN-{id} and argument: is_orderid=TXN-{id}", Logged(460));
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM EmailTemplates WHERE TemplateName=@t; DELETE FROM ServerProperties WHERE Category='smtp' AND PropertyName IN " +
                    "('smtpServer', 'smtpPort', 'smtpEnableSSL')", ("@t", $"T{id}.html"));
                foreach (var (category, name, _) in properties)
                    ServerDb.Scalar("DELETE FROM ServerProperties WHERE Category=@c AND PropertyName=@n", ("@c", category), ("@n", name));
            }
        }
    }
}
