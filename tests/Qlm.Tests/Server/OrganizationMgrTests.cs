using System;
using QlmServerHelper;
using QlmServerUtils;
using Xunit;

namespace Qlm.Tests.Server
{
    [Collection("ZallaTraEngine")]
    public class OrganizationMgrTests
    {
        // Customer organisations: QlmOrganizationMgr adds an organisation to MariaDB under the next id, finds it by
        // name, and hands back the same id when the name is added again.
        [Fact]
        public void OrganizationIsAddedUnderANewIdAndFoundByName()
        {
            ServerDb.LoadSchema(odbc: true);
            var context = new QlmContext(ServerDb.OdbcConnectionString);
            var mgr = new QlmOrganizationMgr(context);
            object last = ServerDb.Scalar("SELECT MAX(OrganizationID) FROM CustomerOrganizations");
            string name = "Org " + Guid.NewGuid().ToString("N").Substring(0, 10);

            int id = mgr.DbAddOrganization(new QlmOrganization(context) { OrganizationName = name, Domains = "example.org" });
            // The first organisation of an empty table gets 0, each later one the highest id plus one.
            Assert.Equal(last is DBNull ? 0 : Convert.ToInt64(last) + 1, id);

            QlmOrganization found = mgr.DbFindOrganization(name);
            Assert.NotNull(found);
            Assert.Equal(id, found.OrganizationID);
            Assert.Equal(id, mgr.DbAddOrganization(new QlmOrganization(context) { OrganizationName = name }));
            // A name differing by an accent only is not answered with the other's ID (collation)
            Assert.NotEqual(mgr.DbAddOrganization(new QlmOrganization(context) { OrganizationName = name + "\u00E9" }),
                mgr.DbAddOrganization(new QlmOrganization(context) { OrganizationName = name + "e" }));
            // The upload's deletion sent again (the row gone) does not store the organisation anew
            var upload = new QlmOrganizationMgr(context);
            Assert.True(upload.LoadFromXmlContent("<organizations><organization ID='" + id + "' name='" + name + "' Deleted='True' /></organizations>"));
            // A name shorter than eight characters is matched whole only, not as a part of a longer name
            Assert.Null(upload.FindOrganization(name.Substring(0, 7)));
            Assert.NotNull(upload.FindOrganization(name.Substring(0, 8)));
            upload.TransferOrganizationToDb(new QlmAuditTrailMgr(context, 0));
            upload.TransferOrganizationToDb(new QlmAuditTrailMgr(context, 0));
            Assert.Null(mgr.DbFindOrganization(name));
        }

        // Domains listed with a space after each comma: the addresses of the later domains match too.
        [Fact]
        public void DomainListedAfterACommaAndASpaceMatches()
        {
            var org = new QlmOrganization(new QlmContext(ServerDb.OdbcConnectionString)) { Domains = "%@one.example, %@two.example" };
            Assert.True(org.CheckDomainMatch("ann@two.example", false));
        }
    }
}
