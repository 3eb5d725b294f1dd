using System.Linq;
using Brilanor;
using QlmServerHelper;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class FenriVexOrderTests
    {
        // The JSON that part 008's EventHandlerObj posts to QlmWebHookHandler?is_vendor=fenrivex for the sample
        // QuickBooks payment PAY-1001 (stubs/QuickBooksSdk/sample; its shape is checked on the 008 side in
        // tests/Qlm.Tests.Net48/FenriVexServiceTests.cs) is read by the server's FenriVex provider: the customer, and one
        // new licence per licensed line with its quantity.
        internal const string PostedOrder =
            "{\"Orders\":[{\"OrderNumber\":\"1042\",\"OrderStatus\":\"Paid\",\"BillingAddress\":{\"Address1\":\"Analytical Ltd\"," +
            "\"Address2\":\"12 Engine Row\",\"Address3\":null,\"City\":\"London\",\"Company\":\"Analytical Ltd\",\"CountryName\":\"UK\"," +
            "\"Email\":\"ada@analytical.test\",\"FullName\":\"Ada Lovelace\",\"PhoneNumber\":\"+44 20 7946 0000\",\"PostalCode\":\"N1 7AA\"," +
            "\"RegionName\":\"LDN\"},\"OrderDetails\":[" +
            "{\"Name\":\"Pro Licence\",\"Quantity\":3.0,\"Sku\":\"Pro Licence\",\"SubscriptionID\":null,\"SubscriptionType\":null}," +
            "{\"Name\":\"Maintenance Plan\",\"Quantity\":1.0,\"Sku\":\"Maintenance Plan\",\"SubscriptionID\":null,\"SubscriptionType\":null}," +
            "{\"Name\":\"Training Day\",\"Quantity\":1.0,\"Sku\":\"Training Day\",\"SubscriptionID\":null,\"SubscriptionType\":null}]}]}";

        [Fact]
        public void PostedQuickBooksOrderGivesTheCustomerAndOneKeyRequestPerLine()
        {
            ServerDb.LoadSchema(odbc: true);
            var provider = new FenriVex(new QlmContext(ServerDb.OdbcConnectionString));

            var actions = provider.WebHookHandler(PostedOrder, null, out string error, out string log);

            Assert.Equal(string.Empty, error);
            var customer = Assert.Single(actions, a => a.name == "UpdateUserInformation");
            Assert.Equal("ada@analytical.test", customer.nvc["Email"]);
            Assert.Equal("Ada Lovelace", customer.nvc["name"]);
            var keys = actions.Where(a => a.name == "GetActivationKey").Select(a => (a.nvc["orderNumber"], a.nvc["quantity"])).ToArray();
            Assert.Equal(new[] { ("1042", "3"), ("1042", "1"), ("1042", "1") }, keys);

            // A line's SKU maps to its product through the server's "custom" property of that name.
            ServerDb.SetProperty("custom", "Pro Licence", "is_productid=42");
            actions = new FenriVex(new QlmContext(ServerDb.OdbcConnectionString)).WebHookHandler(PostedOrder, null, out error, out log);
            ServerDb.Scalar("DELETE FROM ServerProperties WHERE Category='custom'");
            Assert.Equal("is_productid=42", actions.First(a => a.name == "GetActivationKey").urlArgs);

            // A quantity sent as the text "3.00" is read invariant (not in the server's culture: 300 under de-DE).
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try { actions = new FenriVex(new QlmContext(ServerDb.OdbcConnectionString)).WebHookHandler(PostedOrder.Replace("\"Quantity\":3.0,", "\"Quantity\":\"3.00\","), null, out error, out log); }
            finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
            Assert.Equal("3", actions.First(a => a.name == "GetActivationKey").nvc["quantity"]);

            // A key request whose plan tag is empty has no plan (the tag's read threw: error 3000, no key)
            var http = new Microsoft.AspNetCore.Http.DefaultHttpContext();
            http.Request.QueryString = new Microsoft.AspNetCore.Http.QueryString("?tagValues=is_maintenance_plan=");
            Assert.Equal(0, new FenriVex(new QlmContext(ServerDb.OdbcConnectionString), http).MaintenancePlan);
            // A plan tag in capitals (tagValues IS_MAINTENANCE_PLAN=12) gives its plan under tr-TR too (the culture's case rules)
            http.Request.QueryString = new Microsoft.AspNetCore.Http.QueryString("?tagValues=IS_MAINTENANCE_PLAN=12");
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("tr-TR");
            try { Assert.Equal(12, new FenriVex(new QlmContext(ServerDb.OdbcConnectionString), http).MaintenancePlan); }
            finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
        }
    }
}
