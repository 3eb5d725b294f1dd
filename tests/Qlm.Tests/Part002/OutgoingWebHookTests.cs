// Written for part 002: the server's outgoing webhooks (QlmWebHook*, WebHooksQueue) tried through the REST AddUser and
// ActivateKeyEx events.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class OutgoingWebHookTests
    {
        // A customer added through the REST API posts customer_created to the URL of the server property of that name;
        // a post that fails (nothing listens yet) is queued in WebHooksQueue, and the next webhook the server sends
        // first resends the queued one (QlmWebHook's constructor), then takes it off the queue. The event log names
        // the customer event (not license_released).
        [Fact]
        public async Task FailedCustomerPostIsQueuedAndResentWithTheNextEvent()
        {
            ServerDb.LoadSchema();
            int port = OnThisMachine.FreePort();
            string tag = Guid.NewGuid().ToString("N").Substring(0, 10), hook = $"http://127.0.0.1:{port}/hook{tag}/";
            string first = $"wh1{tag}@example.test", second = $"wh2{tag}@example.test";
            using var licence = ServerHost.KeepLicence(true);
            using var factory = ServerHost.Create("encryptArgs", "false", "defaultQlmVersion", "6.0.00");
            using var client = factory.CreateClient();
            ZallaTra.ZallaTraFactory.Initialize("odbc");
            ServerDb.SetProperty("", "customer_created", hook);
            ServerDb.SetProperty("", "webHookRetryInterval", "0");
            var received = new ConcurrentQueue<string>();
            HttpListener listener = null;
            object level = ServerDb.Scalar("SELECT LoggingLevel FROM DbInfo WHERE ID = 0");
            try
            {
                ServerDb.Scalar("UPDATE DbInfo SET LoggingLevel = 15 WHERE ID = 0");
                QlmWebService.Global.RefreshLoggingLevel = true;
                await AddUser(client, first);
                Assert.Contains(first, (string)ServerDb.Scalar("SELECT Payload FROM WebHooksQueue WHERE WebHookUrl=@u", ("@u", hook)));
                Assert.NotNull(ServerDb.Scalar("SELECT ID FROM EventLog WHERE EventID=9150 AND Details=@d", ("@d", "Triggering customer_created webhook: " + hook)));
                // Posts failing at once are all queued (they took one queue ID, last ID + 1, and all but one were refused)
                ServerDb.SetProperty("", "webHookRetryInterval", "3600");
                await ServerDb.AtOnce("WebHooksQueue", () => Task.WhenAll(Enumerable.Range(0, 5).Select(i => AddUser(client, i + first))));
                Assert.Equal(6L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM WebHooksQueue WHERE WebHookUrl=@u", ("@u", hook))));
                // the clocks went back half an hour ago: posts last tried 61 minutes ago are resent with an interval of an hour
                DateTime utc = DateTime.UtcNow, back = utc.AddMinutes(30), start = back.AddMonths(6);
                TimeZoneInfo zone = TimeZoneInfo.CreateCustomTimeZone("DST", TimeSpan.Zero, "DST", "ST", "DT", new[] { TimeZoneInfo.AdjustmentRule.CreateAdjustmentRule(
                    DateTime.MinValue.Date, DateTime.MaxValue.Date, TimeSpan.FromHours(1), TimeZoneInfo.TransitionTime.CreateFixedDateRule(new DateTime(1, 1, 1), start.Month, start.Day),
                    TimeZoneInfo.TransitionTime.CreateFixedDateRule(new DateTime(1, 1, 1, back.Hour, back.Minute, 0), back.Month, back.Day)) });
                ServerDb.Scalar("UPDATE WebHooksQueue SET LastAttempt=@t WHERE WebHookUrl=@u", ("@t", TimeZoneInfo.ConvertTimeFromUtc(utc.AddMinutes(-61), zone)), ("@u", hook));
                object zones = typeof(TimeZoneInfo).GetField("s_cachedData", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                zones.GetType().GetField("_localTimeZone", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(zones, zone);
                listener = Listen(hook, received);
                try { await AddUser(client, "dst" + second); }
                finally { TimeZoneInfo.ClearCachedData(); listener.Close(); }
                Assert.Equal(0L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM WebHooksQueue WHERE WebHookUrl=@u", ("@u", hook))));
                ServerDb.SetProperty("", "webHookRetryInterval", "0");

                listener = Listen(hook, received);
                await AddUser(client, second);

                Assert.Contains(received, r => r.StartsWith("0x") && r.Contains("\"Email\":\"" + first + "\"") && r.Contains("\"CustomerEvent\":1"));
                Assert.Contains(received, r => r.Contains("\"Email\":\"" + second + "\""));
                // The customer's CRM contact (this hook's TorbeRel step, called behind its extension licence
                // check) gives a one-word name as the last name, as part 002's copy does (it was sent as neither)
                string crm = TorbeRel.NET.Core.TorbeRelApi.BaseUrl;
                TorbeRel.NET.Core.TorbeRelApi.BaseUrl = hook + "crm";
                var ana = new QlmLicenseLib.QlmCustomerInfo { FullName = "Ana", Email = second };
                Assert.True(new QlmTorbeRel.QlmTorbeRel("k").AddUser(ana, new QlmTorbeRel.QlmTorbeRelContactData(), out _));
                TorbeRel.NET.Core.TorbeRelApi.BaseUrl = crm;
                Assert.Contains(received, r => string.Concat(r.Split()).Contains("\"name\":\"lastname\",\"value\":\"Ana\""));
                Assert.Equal(0L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM WebHooksQueue WHERE WebHookUrl=@u", ("@u", hook))));
                // Posts answered at once are all logged (they took one log ID, last ID + 1, and all but one were refused)
                long logged = Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM WebHooksLog WHERE WebHookUrl=@u", ("@u", hook)));
                await ServerDb.AtOnce("WebHooksLog", () => Task.WhenAll(Enumerable.Range(0, 5).Select(i => AddUser(client, i + second))));
                Assert.Equal(logged + 5, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM WebHooksLog WHERE WebHookUrl=@u", ("@u", hook))));
                // A queued post due when events come at once is resent once (each of them resent it: each read the same row)
                ServerDb.Scalar("INSERT INTO WebHooksQueue (WebHookUrl, NumRetries, LastAttempt, Payload) VALUES (@u, 0, NOW() - INTERVAL 1 HOUR, @p)", ("@u", hook), ("@p", "{\"Due\":\"" + tag + "\"}"));
                await ServerDb.AtOnce("WebHooksQueue", () => Task.WhenAll(Enumerable.Range(0, 6).Select(i => AddUser(client, i + "r" + second))));
                Assert.Single(received, r => r.Contains("\"Due\":\"" + tag));

                // A subscriber that keeps one customer's post unanswered holds up no other customer's add (the
                // post was sent under the lock that every add takes: the second add waited for the first one's subscriber)
                listener.Close();
                listener = new HttpListener();
                listener.Prefixes.Add(hook);
                listener.Start();
                var held = new TaskCompletionSource();
                _ = Task.Run(async () => { while (true) { var context = await listener.GetContextAsync(); if (!held.TrySetResult()) context.Response.Close(); } });
                Task third = AddUser(client, "wh3" + second);
                await held.Task;
                Task fourth = AddUser(client, "wh4" + second);
                Assert.Same(fourth, await Task.WhenAny(fourth, Task.Delay(10000)));
                listener.Close();
                await third;
            }
            finally
            {
                ServerDb.Scalar("UPDATE DbInfo SET LoggingLevel = @l WHERE ID = 0", ("@l", level));
                QlmWebService.Global.RefreshLoggingLevel = true;
                listener?.Close();
                ServerDb.Scalar("DELETE FROM ServerProperties WHERE Category='' AND PropertyName IN ('customer_created', 'webHookRetryInterval')");
                ServerDb.Scalar("DELETE FROM WebHooksQueue WHERE WebHookUrl=@u", ("@u", hook));
                ServerDb.Scalar("DELETE FROM WebHooksLog WHERE WebHookUrl=@u", ("@u", hook));
                ServerDb.Scalar("DELETE FROM Customers WHERE Email IN (@a, @b, @c, @d)", ("@a", first), ("@b", second), ("@c", "wh3" + second), ("@d", "wh4" + second));
                ServerDb.Scalar("DELETE FROM Customers WHERE Email LIKE @e OR Email LIKE @f", ("@e", "%" + first), ("@f", "%" + second));
            }
        }

        // An activation posts "License activated" with the licence's customer: the name and company of the key's customer
        // where the payload names them (the activation handed the company as the full name and the name as the company), and
        // the reply's userFullName (the name was read under FirstName, a column no Customers table holds).
        [Fact]
        public async Task ActivationPostsTheCustomersNameAndCompany()
        {
            ServerDb.LoadSchema();
            int port = OnThisMachine.FreePort();
            string tag = Guid.NewGuid().ToString("N").Substring(0, 10), hook = $"http://127.0.0.1:{port}/act{tag}/";
            using var licence = ServerHost.KeepLicence(true);
            using var factory = ServerHost.Create("encryptArgs", "false", "defaultQlmVersion", "6.0.00");
            using var client = factory.CreateClient();
            ZallaTra.ZallaTraFactory.Initialize("odbc");
            int product = Server.RestRoutesTests.NewProduct();
            int customer = 902_000_000 + Random.Shared.Next(1_000_000);
            ServerDb.Scalar("INSERT INTO Customers (FullName, Email, Company, CustomerID, CreationDate) VALUES (@n, @e, 'Acme Tools', @c, NOW())", ("@n", "Ann " + tag), ("@e", tag + "@example.test"), ("@c", customer));
            ServerDb.SetProperty("", "License activated", hook);
            var received = new ConcurrentQueue<string>();
            using var listener = Listen(hook, received);
            try
            {
                var issued = await client.PostAsync("/api/v1/QlmApi/IssueActivationKey", new StringContent(Server.RestRoutesTests.IssueJson(product), Encoding.UTF8, "application/json"));
                string key = System.Xml.Linq.XDocument.Parse(await issued.Content.ReadAsStringAsync()).Root.Value.Trim();
                ServerDb.Scalar("UPDATE LicenseKeys SET UserID = @c WHERE ActivationKey = @k", ("@c", customer), ("@k", key));

                var activated = await client.PostAsync("/api/v1/QlmApi/ActivateKeyEx", new StringContent("{\"eActivationKey\":\"" + key + "\",\"pcid\":\"PC-" + tag +
                    "\",\"computerName\":\"box\",\"productID\":" + product + ",\"majorVersion\":1,\"minorVersion\":0,\"qlmVersion\":\"6.0.00\"}", Encoding.UTF8, "application/json"));
                Assert.Contains("<userFullName>Ann " + tag + "</userFullName>", await activated.Content.ReadAsStringAsync());

                string post = Assert.Single(received);
                Assert.Contains("\"Company\":\"Acme Tools\"", post);
                Assert.Contains("\"FullName\":\"Ann " + tag + "\"", post);
                // The licence as the activation left it (the row read before it: no activation counted)
                Assert.Contains("\"ActivationCount\":1,", post);
                // and the release posts "Released" with the seat freed (its row too was read before the release)
                ServerDb.SetProperty("", "Released", hook);
                await client.PostAsync("/api/v1/QlmApi/ReleaseKey", new StringContent("{\"fieldName\":\"ActivationKey\",\"eFieldValue\":\"" + key + "\",\"computerID\":\"PC-" + tag + "\"}", Encoding.UTF8, "application/json"));
                Assert.Contains("\"AvailableLicenses\":1,", received.ToArray()[^1]);
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM ServerProperties WHERE Category='' AND PropertyName IN ('License activated', 'Released')");
                ServerDb.Scalar("DELETE FROM WebHooksLog WHERE WebHookUrl=@u", ("@u", hook));
                ServerDb.Scalar("DELETE FROM LicenseKeys WHERE ProductID=@p", ("@p", product));
                ServerDb.Scalar("DELETE FROM Products WHERE ID=@p", ("@p", product));
                ServerDb.Scalar("DELETE FROM Customers WHERE Email=@e", ("@e", tag + "@example.test"));
            }
        }

        // A customer deleted through the REST API posts customer_deleted to the URL of the server property of that name,
        // as customer_created and customer_modified are read (DeleteUser read it from the SendEventEmailsCopy list).
        [Fact]
        public async Task DeletedCustomerIsPostedToTheCustomerDeletedUrl()
        {
            ServerDb.LoadSchema();
            string tag = Guid.NewGuid().ToString("N").Substring(0, 10), hook = $"http://127.0.0.1:{OnThisMachine.FreePort()}/del{tag}/";
            string email = $"whd{tag}@example.test";
            using var licence = ServerHost.KeepLicence(true);
            using var factory = ServerHost.Create("encryptArgs", "false", "defaultQlmVersion", "6.0.00");
            using var client = factory.CreateClient();
            ZallaTra.ZallaTraFactory.Initialize("odbc");
            ServerDb.SetProperty("", "customer_deleted", hook);
            ServerDb.SetProperty("", "webHookSecretKey", "secret" + tag);
            var received = new ConcurrentQueue<string>();
            using var listener = Listen(hook, received);
            try
            {
                await AddUser(client, email);
                await client.PostAsync("/api/v1/QlmApi/DeleteUser", new StringContent("{\"eCustomerEmail\":\"" + email + "\"}", Encoding.UTF8, "application/json"));

                string post = Assert.Single(received);
                Assert.Contains("\"Email\":\"" + email + "\"", post);
                Assert.Contains("\"CustomerEvent\":2", post);
                // Signed with the server's webhook secret
                Assert.Equal(QlmServerUtils.QlmWebHook.getHashSha256(post[(post.IndexOf(' ') + 1)..] + "secret" + tag), post[..post.IndexOf(' ')]);
                // A row its trimmed lookup misses (-2, not found) is deleted without error (it ran the found customer's
                // steps: keys of UserID -2 went to the None customer and the webhook threw on no row, "user not found")
                ServerDb.Scalar("INSERT INTO Customers (FullName, Email) VALUES ('Blank', @e)", ("@e", " " + email));
                ServerDb.Scalar("INSERT INTO LicenseKeys (ActivationKey, UserID) VALUES (@k, -2)", ("@k", "WHD" + tag));
                var blank = await client.PostAsync("/api/v1/QlmApi/DeleteUser", new StringContent("{\"eCustomerEmail\":\" " + email + "\"}", Encoding.UTF8, "application/json"));
                Assert.DoesNotContain("<error>", await blank.Content.ReadAsStringAsync());
                Assert.Equal("-2", ServerDb.Scalar("SELECT UserID FROM LicenseKeys WHERE ActivationKey=@k", ("@k", "WHD" + tag))?.ToString());
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM LicenseKeys WHERE ActivationKey=@k", ("@k", "WHD" + tag));
                ServerDb.Scalar("DELETE FROM ServerProperties WHERE Category='' AND PropertyName IN ('customer_deleted', 'webHookSecretKey')");
                ServerDb.Scalar("DELETE FROM WebHooksLog WHERE WebHookUrl=@u", ("@u", hook));
                ServerDb.Scalar("DELETE FROM Customers WHERE Email=@e", ("@e", email));
            }
        }

        // A subscriber on this machine that keeps each post's signature header and body.
        private static HttpListener Listen(string prefix, ConcurrentQueue<string> received)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            _ = Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    var context = await listener.GetContextAsync();
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                        received.Enqueue(context.Request.Headers["X-KeyAuth-Signature"] + " " + await reader.ReadToEndAsync());
                    context.Response.StatusCode = 200;
                    context.Response.Close();
                }
            });
            return listener;
        }

        private static async Task AddUser(HttpClient client, string email)
        {
            var response = await client.PostAsync("/api/v1/QlmApi/AddUser", new StringContent(
                "{\"customerName\":\"Hook Buyer\",\"eCustomerEmail\":\"" + email + "\",\"customerCompany\":\"\"}", Encoding.UTF8, "application/json"));
            Assert.Contains("<userID>", await response.Content.ReadAsStringAsync());
        }
    }
}
