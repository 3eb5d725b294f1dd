using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Brilanor;
using Microsoft.AspNetCore.Http;
using QlmServerHelper;
using QlmServerUtils;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class ShopifyOrderTests
    {
        // Job 14, the Shopify provider as the webhook handler gets it (QlmProviderCreator, settings from its
        // CommerceProviders row, the request's context): an order signed with the row's shared key
        // (X-Shopify-Hmac-Sha256) gives the customer and a key request per line; the same order with a signature
        // made under another key gives no action. A company holding '&' and '<' is handed on encoded once for HTML (the
        // provider's anti-XSS encoder): the element's inner XML was encoded again ("Lee &amp;amp; &amp;lt;Sons&amp;gt;").
        [Fact]
        public void SignedOrderGivesItsActionsAndAForgedOneNone()
        {
            ServerDb.LoadSchema(odbc: true);
            string id = Guid.NewGuid().ToString("N").Substring(0, 8);
            ServerDb.Scalar("INSERT INTO CommerceProviders (Name, Enabled, PwdEncrypted, SharedKey) VALUES (@n, 1, 0, @k)", ("@n", "shopify" + id), ("@k", "secret-" + id));
            string order = $"<order><order-number>SH-{id}</order-number><customer><first-name>Ann</first-name><last-name>Lee</last-name>" +
                "<email>ann@example.test</email><default-address><company>Lee &amp; &lt;Sons&gt;</company></default-address></customer><line-items><line-item><product-id>1</product-id><variant-id>2</variant-id>" +
                "<sku>&amp;is_productid=42&amp;is_majorversion=1&amp;is_minorversion=0</sku><quantity>3</quantity></line-item></line-items></order>";
            string Sign(string key) => Convert.ToBase64String(new HMACSHA256(Encoding.UTF8.GetBytes(key)).ComputeHash(Encoding.UTF8.GetBytes(order)));
            var context = new QlmContext(ServerDb.OdbcConnectionString);
            try
            {
                var signed = new DefaultHttpContext();
                signed.Request.Headers["X-Shopify-Hmac-Sha256"] = Sign("secret-" + id);
                var actions = new QlmProviderCreator().GetECommerceProvider(context, signed, "shopify" + id, true).WebHookHandler(order, null, out string error, out _);

                Assert.Equal(string.Empty, error);
                var user = Assert.Single(actions, a => a.name == "UpdateUserInformation");
                Assert.Equal("ann@example.test", user.nvc["email"]);
                Assert.Equal("Lee & <Sons>", System.Net.WebUtility.HtmlDecode(user.nvc["company"]));
                var key = Assert.Single(actions, a => a.name == "GetActivationKey");
                Assert.Equal(new[] { "SH-" + id, "3", "42" }, new[] { key.nvc["orderNumber"], key.nvc["quantity"], key.nvc["is_productid"] });

                var forged = new DefaultHttpContext();
                forged.Request.Headers["X-Shopify-Hmac-Sha256"] = Sign("another-key");
                var none = new QlmProviderCreator().GetECommerceProvider(context, forged, "shopify" + id, true).WebHookHandler(order, null, out string refused, out _);

                Assert.Empty(none);
                Assert.Contains("signature", refused);

                // A SKU naming its product in capitals gives a key request under tr-TR too (it was lower-cased in the culture)
                var culture = System.Globalization.CultureInfo.CurrentCulture;
                System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("tr-TR");
                try { actions = new Shopify(context).WebHookHandler(order.Replace("is_productid", "IS_PRODUCTID"), null, out error, out _); }
                finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
                Assert.Contains(actions, a => a.name == "GetActivationKey");
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM CommerceProviders WHERE Name=@n", ("@n", "shopify" + id));
            }
        }
    }
}
