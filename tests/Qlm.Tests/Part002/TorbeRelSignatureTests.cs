using System;
using System.IO;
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
    public class TorbeRelSignatureTests
    {
        // The TorbeRel provider's check of a signed request (ValidateHash, as the REST authorisation calls it), each
        // version by its written formula under the row's shared key: v2 and v3 signed the query string a second time
        // in place of the body (the provider's own ReadWebHookInput), so a rightly signed POST was refused.
        [Fact]
        public void SignedPostPasses()
        {
            ServerDb.LoadSchema(odbc: true);
            string name = "torberel" + Guid.NewGuid().ToString("N").Substring(0, 8), url = "http://127.0.0.1/api?a=1", body = "{\"x\":1}";
            ServerDb.Scalar("INSERT INTO CommerceProviders (Name, Enabled, PwdEncrypted, SharedKey) VALUES (@n, 1, 0, 'sk')", ("@n", name));
            bool Check(string header, string signature, string version = null)
            {
                var http = new DefaultHttpContext();
                http.Request.Method = "POST";
                http.Request.Scheme = "http";
                http.Request.Host = new HostString("127.0.0.1");
                http.Request.Path = "/api";
                http.Request.QueryString = new QueryString("?a=1");
                http.Request.Body = new MemoryStream(Encoding.UTF8.GetBytes(body));
                http.Request.Headers["X-TorbeRel-Request-Timestamp"] = "9999999999999";
                http.Request.Headers["X-TorbeRel-Signature-Version"] = version;
                http.Request.Headers[header] = signature;
                var sb = new StringBuilder();
                var provider = (Brilanor.TorbeRel)new QlmProviderCreator().GetECommerceProvider(new QlmContext(ServerDb.OdbcConnectionString), http, name, true);
                return provider.ValidateHash(http, ref sb);
            }
            try
            {
                Assert.True(Check("X-TorbeRel-Signature-v3", Convert.ToBase64String(HMACSHA256.HashData("sk"u8.ToArray(),
                    Encoding.UTF8.GetBytes("POST" + url + body + "9999999999999")))));
                Assert.True(Check("X-TorbeRel-Signature", Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes("skPOST" + url + body))).ToLowerInvariant(), "v2"));
                Assert.False(Check("X-TorbeRel-Signature-v3", Convert.ToBase64String(HMACSHA256.HashData("other"u8.ToArray(),
                    Encoding.UTF8.GetBytes("POST" + url + body + "9999999999999")))));
                // A key request whose settings end in a bare name has no plan (the read threw; behind the extension licence)
                var plan = new DefaultHttpContext(); plan.Request.QueryString = new QueryString("?portal_settings=app_id=");
                Assert.Equal(0, new Brilanor.TorbeRel(new QlmContext(ServerDb.OdbcConnectionString), plan).MaintenancePlan);
                // A signed JSON post gives its webhook action (the body was read as a NameValueCollection, which threw: none)
                var hook = new DefaultHttpContext();
                hook.Request.Method = "POST"; hook.Request.Scheme = "http"; hook.Request.Host = new HostString("127.0.0.1");
                hook.Request.Path = "/api"; hook.Request.QueryString = new QueryString("?a=1");
                hook.Request.Body = new MemoryStream(Encoding.UTF8.GetBytes(body));
                hook.Request.Headers["X-TorbeRel-Request-Timestamp"] = "9999999999999";
                hook.Request.Headers["X-TorbeRel-Signature-v3"] = Convert.ToBase64String(HMACSHA256.HashData("sk"u8.ToArray(),
                    Encoding.UTF8.GetBytes("POST" + url + body + "9999999999999")));
                Assert.Single(new QlmProviderCreator().GetECommerceProvider(new QlmContext(ServerDb.OdbcConnectionString), hook, name, true)
                    .WebHookHandler(body, null, out _, out _));
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM CommerceProviders WHERE Name=@n", ("@n", name));
            }
        }
    }
}
