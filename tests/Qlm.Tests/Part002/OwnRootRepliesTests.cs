// Written for part 002: the replies that stood under roots of their own name (the sweep of
// every plain root of QlmLicenseServer and QlmRestService) as the client library reads them: QlmLicense, QlmAdminLicense
// (the server installer's admin client) and their callers decide with ParseResults, which reads the root ZenvoTor only,
// against the licence server started on this machine with the library's argument encryption off.
using System;
using QlmLicenseLib;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class OwnRootRepliesTests
    {
        // A refusal (the server's own licence check, or arguments the server cannot read: it encrypts its arguments and the
        // library sends them plain) reaches the caller as a failure. Under the roots UnlockUserAccountResult,
        // SetProductProperties, SendMail, ValidateEncryption, ActivateExtensionLicense, ValidateExtensionLicense,
        // ActivatePortalLicenseKey, LicenseServer.ActivateLicenseResponse/ReleaseLicenseResponse, ReleasePortalCAL,
        // ClearEvents, ClearNotifications, ClearRegistrationAttempts, RemoveRegistrationAttempt, ...Result and
        // UpgradeProductProperties each was read as success (UnlockUserAccount also wrote no refusal at all), so were the mobile
        // app's logout and session reset (roots MobileAppLogout, MobileAppResetSessions) and its session check, whose refusal
        // wrote no error. An unknown
        // customer's mail-list change fails, and an unknown key has no activated systems (under the root
        // GetActivatedSystems the library took the reply itself for the data set and listed it).
        [Fact]
        public void RefusedRepliesFail()
        {
            ServerDb.LoadSchema(odbc: true);
            using var licence = ServerHost.KeepLicence();
            ServerHost.RefuseLicence();
            var license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;
            var admin = new QlmAdminLicense(license);
            admin.WebServiceUtils.EncryptArgs = false;
            string key = "NOKEY" + Guid.NewGuid().ToString("N"), message;
            ILicenseInfo info = new LicenseInfo();
            using (var encrypting = ServerHost.Listening(0, "encryptArgs", "true"))
            {
                string url = encrypting.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi";
                Assert.False(license.UnlockUserAccount(url, "nobody" + key, out message), "UnlockUserAccount");
                Assert.Contains("not valid (test)", message);
                Assert.False(license.SetProductProperties(url, key, "<x/>", out _), "SetProductProperties");
                Assert.False(license.UpgradeProductProperties(url, "ID=1", out _), "UpgradeProductProperties");
                Assert.False(license.ResolveIllegalComputer(url, key, "PC1", out _), "ResolveIllegalComputer");
                Assert.False(license.DeleteIllegalComputer(url, 1, out _), "DeleteIllegalComputer");
                Assert.False(license.EnableGeneric(url, "ID", "1", true, out _), "EnableGeneric");
                Assert.False(admin.SendMail(url, "smtp", "nobody@example.com", "{}", out _), "SendMail");
                Assert.False(admin.ValidateEncryption(url, "a", "b", out _), "ValidateEncryption");
                Assert.False(admin.ActivateExtensionLicense(url, key, "user", 1, 0, 0, "ext", out info), "ActivateExtensionLicense");
                Assert.False(admin.ValidateExtensionLicense(url, key, "PC1", 1, 0, 0, "ext", out info), "ValidateExtensionLicense");
                info = new LicenseInfo();
                Assert.False(admin.ActivatePortalLicenseKey(url, key, ref info), "ActivatePortalLicenseKey");
                Assert.False(admin.ActivatePortalCALs(url, "1", ref info), "ActivatePortalCALs");
                Assert.False(admin.ReleasePortalLicenseKey(url, key, out _), "ReleasePortalLicenseKey");
                Assert.False(admin.ReleasePortalCAL(url, "1", out _), "ReleasePortalCAL");
                Assert.False(admin.DeleteEvents(url, "1=0", out _), "DeleteEvents");
                Assert.False(admin.DeleteAuditTrail(url, "1=0", out _), "DeleteAuditTrail");
                Assert.False(admin.DeleteActivationAttempts(url, key, out _), "DeleteActivationAttempts");
                Assert.False(admin.DeleteActivationAttempt(url, 1, out _), "DeleteActivationAttempt");
                Assert.False(license.MobileAppLogout(url, "nobody", "dev", "token", out _, out _), "MobileAppLogout");
                Assert.False(license.MobileAppVerifySession(url, "nobody", "pw", "dev", "box", out _, out _, out _), "MobileAppVerifySession");
                Assert.False(admin.MobileAppResetSessions(url, "nobody", out _), "MobileAppResetSessions");
            }

            using var valid = ServerHost.KeepLicence(true);
            using (var plain = ServerHost.Listening(0, "encryptArgs", "false"))
            {
                ZallaTra.ZallaTraFactory.Initialize("odbc");
                string url = plain.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi", reply;
                Assert.False(license.SubscribeToMailList(url, key + "@example.com", true, out reply), "SubscribeToMailList");
                Assert.Null(license.GetActivatedSystems(url, key, out message));
                Assert.False(license.MobileAppVerifySession(url, "nobody" + key, "pw", "dev", "box", out _, out message, out var code), message);
                Assert.Equal(QlmLicenseLib.EServerErrorCode.Login_Error, code); // refused for the password, not for another session
            }
        }

        // Over the server's SOAP endpoint the library reads the data set replies (GetOrder, GetDataSetEx and the agent's
        // backup GetTableDataForBackup: root GetDataSet; the product properties download; the activated systems) with
        // ParseResults as they come: a refusal under their old roots was success with no message.
        [Fact]
        public void RefusedDataSetRepliesFailOverSoap()
        {
            ServerDb.LoadSchema(odbc: true);
            using var licence = ServerHost.KeepLicence();
            ServerHost.RefuseLicence();
            using var encrypting = ServerHost.Listening(0, "encryptArgs", "true");
            ServerDb.SetProperty("security", "enableLegacyWebService", "true");
            var license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;
            string url = encrypting.ClientOptions.BaseAddress.ToString(), key = "NOKEY" + Guid.NewGuid().ToString("N");
            string response, message = string.Empty, dataSet = string.Empty;
            ILicenseInfo info = new LicenseInfo();

            license.GetOrder(url, "1", out response);
            Assert.False(license.ParseResults(response, ref info, ref message), "GetOrder");
            license.GetDataSetEx(url, "Customers", string.Empty, ref dataSet, out response);
            Assert.False(license.ParseResults(response, ref info, ref message), "GetDataSetEx");
            license.GetTableDataForBackup(url, "Customers", string.Empty, -1, out _, out response);
            Assert.False(license.ParseResults(response, ref info, ref message), "GetTableDataForBackup");
            Assert.False(license.DownloadProductPropertiesFromServer(url, key, out _), "DownloadProductPropertiesFromServer");
            license.GetActivatedSystems(url, key, out message);
            Assert.False(string.IsNullOrEmpty(message), "GetActivatedSystems");
        }
    }
}
