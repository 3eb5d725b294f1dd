using Brilanor;
using QlmServerHelper;
using Qlm.Tests.Server;
using Xunit;
using ZallaTra;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class FastSpringOrderTests
    {
        // Job 14, the FastSpring provider: an "order.completed" event whose item names the webhook action
        // UpdateUserInformation in its attributes gives that action with the customer and address of the order;
        // events of other types are passed over.
        [Fact]
        public void CompletedOrderGivesTheActionItsItemNames()
        {
            ZallaTraFactory.Initialize("odbc");
            const string events = "{\"events\":[{\"type\":\"order.canceled\",\"data\":{\"reference\":\"FS-0\",\"items\":[]}}," +
                "{\"type\":\"order.completed\",\"data\":{\"reference\":\"FS-1\",\"customer\":{\"first\":\"Ann\",\"last\":\"Lee\"," +
                "\"email\":\"ann@example.test\",\"company\":\"Lee Ltd\",\"phone\":\"123\"},\"address\":{\"addressLine1\":\"1 Main St\"," +
                "\"city\":\"Leeds\",\"region\":\"WY\",\"postalCode\":\"LS1\",\"country\":\"GB\"},\"items\":[{\"product\":\"pro\",\"quantity\":1," +
                "\"attributes\":{\"webhook_action\":\"UpdateUserInformation\"}}]}}]}";

            var actions = new FastSpring(new QlmContext(ServerDb.OdbcConnectionString)).WebHookHandler(events, null, out string error, out _);

            Assert.Equal(string.Empty, error);
            var action = Assert.Single(actions);
            Assert.Equal("UpdateUserInformation", action.name);
            Assert.Equal(new[] { "ann@example.test", "Ann Lee", "Lee Ltd", "Leeds" },
                new[] { action.nvc["email"], action.nvc["name"], action.nvc["CustomerCompany"], action.nvc["AddressCity"] });

            // A key request whose plan tag is empty has no plan (the tag's read threw; read behind the extension licence)
            var http = new Microsoft.AspNetCore.Http.DefaultHttpContext();
            http.Request.QueryString = new Microsoft.AspNetCore.Http.QueryString("?tagValues=is_maintenance_plan=");
            Assert.Equal(0, new FastSpring(new QlmContext(ServerDb.OdbcConnectionString), http).MaintenancePlan);
        }
    }
}
