using System;
using QlmAspService;
using QlmServerHelper;
using QlmServerUtils;
using Xunit;

namespace Qlm.Tests.Server
{
    [Collection("ZallaTraEngine")]
    public class UserGroupMgrTests
    {
        // User groups (affiliates issuing keys under limits): a group is added to MariaDB, found by its id with its
        // limit, and once its keys reach the limit it may issue no more.
        [Fact]
        public void UserGroupIsAddedReadBackAndHeldToItsKeyLimit()
        {
            ServerDb.LoadSchema(odbc: true);
            var context = new QlmContext(ServerDb.OdbcConnectionString);
            var mgr = new QlmUserGroupMgr(context);
            string id = "g" + Guid.NewGuid().ToString("N").Substring(0, 10);

            Assert.Equal(1, mgr.DbAddUserGroup(new QlmUserGroup(context, id, id, -1, -1, 2, 0, string.Empty)));

            QlmUserGroup group = mgr.DbFindAffiliate(id);
            Assert.NotNull(group);
            Assert.Equal(2, group.MaxTotalKeys);
            Assert.True(group.CanGenerateKeys(2, ELicenseModel.permanent, out _, out _, out _, out _, out _, out _, out _));
            group.UpdateNumberOfIssuedKeys(2, ELicenseModel.permanent);
            Assert.False(group.CanGenerateKeys(1, ELicenseModel.permanent, out _, out _, out _, out long issued, out _, out _, out _));
            Assert.Equal(2, issued);
            // A computer that has a key of one group gets a key of another group too (the other group's count was read)
            string error = string.Empty;
            Assert.True(group.AddLicenseKey("pc-" + id, MelleVio.ELicenseType.Trial, 1, ref error));
            Assert.True(new QlmUserGroup(context, id + "b", id + "b", -1, -1, 2, 0, string.Empty).AddLicenseKey("pc-" + id, MelleVio.ELicenseType.Trial, 1, ref error));
            // A group whose ID differs by an accent only is another group (it was found as this one: collation)
            Assert.Equal(1, mgr.DbAddUserGroup(new QlmUserGroup(context, id + "\u00E9", id + "\u00E9", -1, -1, 2, 0, string.Empty)));
            Assert.Null(mgr.DbFindAffiliate(id + "e"));
            // The agent's copy (the downloaded set through SaveToXml(file, set), then LoadFromXml) keeps the
            // group's maximum expiry date in the machine's culture (th-TH wrote 2573-06-01 for 2030-06-01)
            group.MaxExpiryDate = new DateTime(2030, 6, 1);
            mgr.DbUpdateUserGroup(group);
            var set = new System.IO.StringWriter();
            mgr.DbGetAllAfilliates().WriteXml(set, System.Data.XmlWriteMode.WriteSchema);
            string file = System.IO.Path.GetTempFileName();
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("th-TH");
            var agent = new QlmUserGroupMgr(null);
            Assert.True(agent.SaveToXml(file, set.ToString()) && agent.LoadFromXml(file));
            System.Globalization.CultureInfo.CurrentCulture = culture;
            System.IO.File.Delete(file);
            Assert.Equal(new DateTime(2030, 6, 1), agent.FindAffiliate(id).MaxExpiryDate);
        }
    }
}
