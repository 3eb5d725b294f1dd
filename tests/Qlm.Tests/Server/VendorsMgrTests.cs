using System;
using QlmServerHelper;
using QlmServerUtils;
using Xunit;

namespace Qlm.Tests.Server
{
    [Collection("ZallaTraEngine")]
    public class VendorsMgrTests
    {
        // Vendors (resellers issuing keys under limits): QlmVendorsMgr adds a vendor to MariaDB and finds it by its id
        // with its key limits.
        [Fact]
        public void VendorIsAddedAndFoundByIdWithItsLimits()
        {
            ServerDb.LoadSchema(odbc: true);
            var context = new QlmContext(ServerDb.OdbcConnectionString);
            var mgr = new QlmVendorsMgr(context);
            string vendorID = "v" + Guid.NewGuid().ToString("N").Substring(0, 10);

            mgr.DbAddVendor(new QlmVendor(context, vendorID, "Reseller " + vendorID, 2, 3, 50, 0));

            QlmVendor found = mgr.DbFindVendor(vendorID.ToUpperInvariant());
            Assert.NotNull(found);
            Assert.Equal("Reseller " + vendorID, found.VendorName);
            Assert.Equal(50, found.MaxTotalKeys);
            Assert.Null(mgr.DbFindVendor("no-such-vendor"));

            // A vendor made without a context and given its connection string reads its issued total where it writes it.
            var bare = new QlmVendor(null, vendorID, "Reseller " + vendorID, 2, 3, 50, 0) { ConnectionString = ServerDb.OdbcConnectionString };
            Assert.True(bare.UpdateNumberOfIssuedKeys(3));
            Assert.Equal(3, bare.GetTotalNumberOfIssuedKeys());
            // The agent's copy (the downloaded set through SaveToXml(file, set), then LoadFromXml) keeps the issued total
            var set = new System.IO.StringWriter();
            mgr.DbGetAllVendors().WriteXml(set, System.Data.XmlWriteMode.WriteSchema);
            string file = System.IO.Path.GetTempFileName();
            var agent = new QlmVendorsMgr(null);
            Assert.True(agent.SaveToXml(file, set.ToString()) && agent.LoadFromXml(file));
            System.IO.File.Delete(file);
            Assert.Equal(3, agent.FindVendorByID(vendorID).NumKeysIssued);
        }
    }
}
