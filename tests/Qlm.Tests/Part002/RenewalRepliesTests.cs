// Written for part 002: job 6 (subscriptions, maintenance plans) as the client library reads the
// server's replies: QlmLicense.RenewSubscription (REST RenewSubscriptionEx2), RenewMaintenancePlanEx and
// CancelMaintenancePlanByFilter (the library's argument encryption off, as the server's) against the licence server started on this machine, whose own licence
// check refuses.
using System;
using QlmLicenseLib;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class RenewalRepliesTests
    {
        // The server's refusal reaches the caller as a failure with its message, for a subscription renewal (the reply's
        // root was RenewSubscription, which ParseResults does not read: success with no message), a maintenance plan
        // renewal (root RenewMaintenancePlanEx; the server's own e-commerce renewals read the reply with ParseResults too)
        // and the cancelling of the maintenance plans a filter selects (root QlmResult; the agent's clear-maintenance-plan
        // action calls it).
        [Fact]
        public void RefusedRenewalsAndCancellationFail()
        {
            ServerDb.LoadSchema(odbc: true);
            using var licence = ServerHost.KeepLicence();
            ServerHost.RefuseLicence();
            using var factory = ServerHost.Listening(0, "encryptArgs", "false");
            var license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;
            string url = factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi", key = "NOKEY" + Guid.NewGuid().ToString("N");

            Assert.False(license.RenewSubscription(url, key, DateTime.Today.AddYears(1), out string message));
            Assert.Contains("not valid (test)", message);
            Assert.False(license.RenewMaintenancePlanEx(url, key, DateTime.Today.AddYears(1), out message));
            Assert.Contains("not valid (test)", message);
            Assert.False(license.CancelMaintenancePlanByFilter(url, "ActivationKey = 'NOKEY'", out string response), response);
            // A maintenance date set on a refused request fails (root SetMaintenancePlanRenewalDate: success, no message).
            Assert.False(license.SetMaintenancePlanRenewalDate(url, key, DateTime.Today.AddYears(1), out message));
            Assert.Contains("not valid (test)", message);
        }

        // A key's maintenance renewal date read back (QlmLicense.GetMaintenancePlanRenewalDate over REST) from a server
        // running under a culture whose time separator is '.' (da-DK): the reply wrote the date in that culture
        // (12.00.00), and the library, which reads it invariant, got no date.
        [Fact]
        public async System.Threading.Tasks.Task RenewalDateReadFromAServerUnderAnotherCulture()
        {
            ServerDb.LoadSchema(odbc: true);
            using var licence = ServerHost.KeepLicence(true);
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("da-DK");
            try
            {
                using var factory = ServerHost.Listening(0, "encryptArgs", "false");
                ZallaTra.ZallaTraFactory.Initialize("odbc");
                string url = factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi";
                using var http = new System.Net.Http.HttpClient();
                var issued = await http.PostAsync(url + "/IssueActivationKey", new System.Net.Http.StringContent(
                    RestRoutesTests.IssueJson(RestRoutesTests.NewProduct()), System.Text.Encoding.UTF8, "application/json"));
                string key = System.Xml.Linq.XDocument.Parse(await issued.Content.ReadAsStringAsync()).Root.Value.Trim();
                DateTime renewal = new DateTime(2027, 3, 4, 12, 0, 0);
                ServerDb.Scalar("UPDATE LicenseKeys SET MaintenanceRenewalDate=@d WHERE ActivationKey=@k", ("@d", renewal), ("@k", key));
                var license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
                license.WebServiceUtils.EncryptArgs = false;

                Assert.Equal(renewal, license.GetMaintenancePlanRenewalDate(url, key));
                // The key as the user has it (dashed), sent by the library as given, is found (not MinValue).
                Assert.Equal(renewal, license.GetMaintenancePlanRenewalDate(url, key.Insert(10, "-").Insert(5, "-")));
                // so is its subscription's end date (GetSubscriptionExpiryDate took out blanks, not dashes: MinValue)
                ServerDb.Scalar("UPDATE LicenseKeys SET SubscriptionExpiryDate=@d WHERE ActivationKey=@k", ("@d", renewal), ("@k", key));
                Assert.Equal(renewal, license.GetSubscriptionExpiryDate(url, key.Insert(10, "-").Insert(5, "-"), string.Empty, out _));
                // Asked by computer key alone (no activation key, sent as null), the date is looked up by computer key
                // (the key's Replace threw before the method's own empty check: error 3000, MinValue)
                ServerDb.Scalar("UPDATE LicenseKeys SET ComputerKey=@k WHERE ActivationKey=@k", ("@k", key));
                Assert.Equal(renewal, license.GetSubscriptionExpiryDate(url, null, key, out _));
                // A date set, then a renewal, is stored
                string Renewal() => Convert.ToDateTime(ServerDb.Scalar("SELECT MaintenanceRenewalDate FROM LicenseKeys WHERE ActivationKey=@k", ("@k", key))).ToString("yyyy-MM-dd");
                Assert.True(license.SetMaintenancePlanRenewalDate(url, key, new DateTime(2028, 5, 6), out string set), set);
                Assert.Equal("2028-05-06", Renewal());
                Assert.True(license.RenewMaintenancePlanEx(url, key, new DateTime(2029, 5, 6), out set), set);
                Assert.Equal("2029-05-06", Renewal());
                // A cancelled maintenance plan has no renewal date left.
                license.CancelMaintenancePlan(url, key, out _);
                Assert.Equal(DBNull.Value, ServerDb.Scalar("SELECT MaintenanceRenewalDate FROM LicenseKeys WHERE ActivationKey=@k", ("@k", key)));
                // A permanent key renewed with no expiry (DateTime.MinValue, read as none by the renewal's own
                // check) keeps none (it got 0001-01-01, and its activation was refused as expired on that date)
                ServerDb.Scalar("UPDATE LicenseKeys SET LicenseModel=1 WHERE ActivationKey=@k", ("@k", key));
                QlmWebService.Global.RefreshProducts = true; // the renewal finds the key's product among the cached ones
                Assert.True(license.RenewSubscription(url, key, DateTime.MinValue, out set), set);
                Assert.Equal(DBNull.Value, ServerDb.Scalar("SELECT SubscriptionExpiryDate FROM LicenseKeys WHERE ActivationKey=@k", ("@k", key)));
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
