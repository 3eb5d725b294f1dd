// Written for part 002: the Chargify order webhook as the handler gets it.
using System;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Http;
using QlmServerHelper;
using QlmServerUtils;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class ChargifyOrderTests
    {
        // Job 14, the Chargify provider (QlmProviderCreator, settings from its CommerceProviders row): a payment event
        // signed with the row's shared key in lower-case hex (X-Chargify-Webhook-Signature-Hmac-Sha-256) gives the key
        // request with the transaction as order and the subscription; the built base writes the HMAC in upper case,
        // and the provider compared the two case for case, so every signed order was refused.
        [Fact]
        public void SignedPaymentGivesTheKeyRequest()
        {
            ServerDb.LoadSchema(odbc: true);
            string id = Guid.NewGuid().ToString("N").Substring(0, 8);
            ServerDb.Scalar("INSERT INTO CommerceProviders (Name, Enabled, PwdEncrypted, SharedKey, Url) VALUES (@n, 1, 0, @k, 'http://127.0.0.1:9/ch')", ("@n", "chargify" + id), ("@k", "secret-" + id));
            string order = $"payload[subscription][id]=77&payload[subscription][state]=active&payload[subscription][product][id]=42" +
                $"&payload[subscription][customer][email]=ann@example.test&payload[transaction][id]=T-{id}&payload[transaction][success]=true";
            try
            {
                var http = new DefaultHttpContext();
                http.Request.Headers["X-Chargify-Webhook-Signature-Hmac-Sha-256"] =
                    Convert.ToHexString(new HMACSHA256(Encoding.UTF8.GetBytes("secret-" + id)).ComputeHash(Encoding.UTF8.GetBytes(order))).ToLowerInvariant();
                var provider = new QlmProviderCreator().GetECommerceProvider(new QlmContext(ServerDb.OdbcConnectionString), http, "chargify" + id, true);

                var actions = provider.WebHookHandler(order, null, out string error, out _);

                Assert.Equal(string.Empty, error);
                var key = Assert.Single(actions, a => a.name == "GetActivationKey");
                Assert.Equal(new[] { "T-" + id, "77" }, new[] { key.nvc["orderid"], key.nvc["subscriptionid"] });
                Assert.Equal("ann@example.test", Assert.Single(actions, a => a.name == "UpdateUserInformation").nvc["Email"]);

                // Signed under another key: refused, no action.
                http.Request.Headers["X-Chargify-Webhook-Signature-Hmac-Sha-256"] =
                    Convert.ToHexString(new HMACSHA256(Encoding.UTF8.GetBytes("another-key")).ComputeHash(Encoding.UTF8.GetBytes(order)));
                Assert.Null(provider.WebHookHandler(order, null, out error, out _));
                // A key request whose plan tag is empty has no plan (the tag's read threw; read behind the extension licence)
                var tagged = new DefaultHttpContext(); tagged.Request.QueryString = new QueryString("?tagValues=is_maintenance_plan=");
                Assert.Equal(0, new Brilanor.Chargify(new QlmContext(ServerDb.OdbcConnectionString), tagged).MaintenancePlan);
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM CommerceProviders WHERE Name=@n", ("@n", "chargify" + id));
            }
        }
    }
}
