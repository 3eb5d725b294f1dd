// Written (session 9, issue 3, branch s9-002dl): job 6 (subscriptions, maintenance plans) as the client library reads the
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
        // The server's refusal reaches the caller as a failure with its message (the reply's root was RenewSubscription,
        // which ParseResults does not read: success with no message).
        [Fact]
        public void RefusedRenewalFails()
        {
            ServerDb.LoadSchema(odbc: true);
            using var licence = ServerHost.KeepLicence();
            ServerHost.RefuseLicence();
            using var factory = ServerHost.Listening(0, "encryptArgs", "false");
            var license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;

            bool renewed = license.RenewSubscription(factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi",
                "NOKEY" + Guid.NewGuid().ToString("N"), DateTime.Today.AddYears(1), out string message);

            Assert.False(renewed);
            Assert.Contains("not valid (test)", message);
        }

        // The same for a maintenance plan renewal (root RenewMaintenancePlanEx; the server's own e-commerce renewals read
        // the reply with ParseResults too).
        [Fact]
        public void RefusedMaintenancePlanRenewalFails()
        {
            ServerDb.LoadSchema(odbc: true);
            using var licence = ServerHost.KeepLicence();
            ServerHost.RefuseLicence();
            using var factory = ServerHost.Listening(0, "encryptArgs", "false");
            var license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;

            bool renewed = license.RenewMaintenancePlanEx(factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi",
                "NOKEY" + Guid.NewGuid().ToString("N"), DateTime.Today.AddYears(1), out string message);

            Assert.False(renewed);
            Assert.Contains("not valid (test)", message);
        }

        // The same for cancelling the maintenance plans a filter selects (root QlmResult; the agent's clear-maintenance-plan
        // action calls it).
        [Fact]
        public void RefusedMaintenancePlanCancellationFails()
        {
            ServerDb.LoadSchema(odbc: true);
            using var licence = ServerHost.KeepLicence();
            ServerHost.RefuseLicence();
            using var factory = ServerHost.Listening(0, "encryptArgs", "false");
            var license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;

            bool cancelled = license.CancelMaintenancePlanByFilter(factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi",
                "ActivationKey = 'NOKEY'", out string response);

            Assert.False(cancelled, response);
        }
    }
}
