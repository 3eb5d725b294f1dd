using System;
using System.Threading.Tasks;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class SwRegOrderTests
    {
        // Job: an order of the SWREG provider (the key request GetActivationKeyWithExpiryDate naming an enabled SWREG
        // CommerceProviders row) is handed to the SWREG provider, which reads the order number from its own field (o_no)
        // and wraps the issued key in its softshop element; behind the server's licence check (set by the test).
        [Fact]
        public async Task SwRegOrderBecomesAKeyWithItsOrderNumber() => await PaymotionKeyRequestTests.ProviderOrder("swreg", async (client, vendor, product) =>
        {
            string reply = await client.GetStringAsync($"/GetActivationKeyWithExpiryDate?is_vendor={vendor}&is_productid={product}" +
                $"&is_majorversion=1&is_minorversion=0&o_no={vendor}");
            var match = System.Text.RegularExpressions.Regex.Match(reply, "^<softshop>([A-Z0-9]+)</softshop>");
            Assert.True(match.Success, reply);
            Assert.Equal(vendor, Convert.ToString(ServerDb.Scalar("SELECT OrderID FROM LicenseKeys WHERE ActivationKey=@k",
                ("@k", match.Groups[1].Value))));
        });
    }
}
