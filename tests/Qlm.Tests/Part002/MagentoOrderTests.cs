using System.Linq;
using Brilanor;
using QlmServerHelper;
using Qlm.Tests.Server;
using Xunit;
using ZallaTra;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class MagentoOrderTests
    {
        // Job 14, the Magento provider (the one QlmProviderCreator makes for "magento"): an order notification in the
        // XML its WebHookHandler reads gives the customer and, per line-item, a key request carrying the
        // order number, the quantity and the product arguments held in the line's SKU.
        [Fact]
        public void OrderGivesTheCustomerAndAKeyRequestWithTheSkuArguments()
        {
            ZallaTraFactory.Initialize("odbc");
            const string order = "<order><order-number>100000042</order-number>" +
                "<customer><first-name>Ann</first-name><last-name>Lee</last-name><email>ann@example.test</email>" +
                "<default-address><company>Lee Ltd</company><phone /><address1>1 Main St</address1><address2 /><city>Leeds</city>" +
                "<province>WY</province><zip>LS1</zip><country>UK</country></default-address></customer>" +
                "<line-items><line-item><sku>?is_productid=42&amp;is_majorversion=1&amp;is_minorversion=0</sku><quantity>2</quantity></line-item></line-items>" +
                "</order>";

            var actions = new Magento(new QlmContext(ServerDb.OdbcConnectionString)).WebHookHandler(order, null, out string error, out string log);

            Assert.Equal(string.Empty, error);
            var customer = Assert.Single(actions, a => a.name == "UpdateUserInformation");
            Assert.Equal(("ann@example.test", "Ann Lee", "Leeds"), (customer.nvc["email"], customer.nvc["name"], customer.nvc["city"]));
            var key = Assert.Single(actions, a => a.name == "GetActivationKey");
            Assert.Equal("is_productid=42&is_majorversion=1&is_minorversion=0", key.urlArgs);
            Assert.Equal(new[] { "100000042", "2", "42" }, new[] { key.nvc["orderNumber"], key.nvc["quantity"], key.nvc["is_productid"] });

            // Two line items: a key request each.
            actions = new Magento(new QlmContext(ServerDb.OdbcConnectionString)).WebHookHandler(order.Replace("</line-items>",
                "<line-item><sku>?is_productid=43</sku><quantity>1</quantity></line-item></line-items>"), null, out error, out log);
            Assert.Equal(new[] { "42", "43" }, actions.Where(a => a.name == "GetActivationKey").Select(a => a.nvc["is_productid"]));

            // A SKU holding braces (its log line was read as a format: no key request)
            actions = new Magento(new QlmContext(ServerDb.OdbcConnectionString)).WebHookHandler(order.Replace("is_minorversion=0", "is_userdata1={gold}"), null, out error, out log);
            Assert.Equal("{gold}", Assert.Single(actions, a => a.name == "GetActivationKey").nvc["is_userdata1"]);

            // An order whose plan tag is empty has no plan (the tag's read threw: error 3000, no key)
            var http = new Microsoft.AspNetCore.Http.DefaultHttpContext();
            http.Request.QueryString = new Microsoft.AspNetCore.Http.QueryString("?tagValues=is_maintenance_plan=");
            Assert.Equal(0, new Magento(new QlmContext(ServerDb.OdbcConnectionString), http).MaintenancePlan);
            // A plan tag in capitals (tagValues IS_MAINTENANCE_PLAN=12) gives its plan under tr-TR too (the culture's case rules)
            http.Request.QueryString = new Microsoft.AspNetCore.Http.QueryString("?tagValues=IS_MAINTENANCE_PLAN=12");
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("tr-TR");
            try { Assert.Equal(12, new Magento(new QlmContext(ServerDb.OdbcConnectionString), http).MaintenancePlan); }
            finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
        }
    }
}
