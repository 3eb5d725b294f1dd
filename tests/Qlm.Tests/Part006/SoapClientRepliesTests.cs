using System;
using Qlm.Tests.Server;
using QlmLicenseLib;
using Xunit;

namespace Qlm.Tests.Part006
{
    [Collection("ZallaTraEngine")]
    public class SoapClientRepliesTests
    {
        // Job: log-in (mobile app) over SOAP. The library's own QlmLicense.MobileAppLogin against the part 002 server's SOAP
        // endpoint on this machine (switched on by its server property; behind the server's licence check, which the test
        // passes by setting Global.licenseValid itself) with a password of no account: the server's refusal reaches the
        // caller with its code (the contract read the reply under MobileAppLoginResult, the server writes response).
        [Fact]
        public void MobileAppLoginOverSoapGetsTheServersRefusal()
        {
            ServerDb.LoadSchema();
            ServerDb.SetProperty("security", "enableLegacyWebService", "true");
            using var licence = ServerHost.KeepLicence(true);
            using var factory = ServerHost.Listening(0, "encryptArgs", "false");
            ZallaTra.ZallaTraFactory.Initialize("odbc");
            var license = new QlmLicense(true, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;

            bool signedIn = license.MobileAppLogin(factory.ClientOptions.BaseAddress.ToString(), "nobody" + Random.Shared.Next(1000000),
                "wrong", "d1", "phone", false, out _, out string message, out EServerErrorCode code);

            Assert.False(signedIn);
            Assert.True(code == EServerErrorCode.Login_Error, code + " " + message);

            // The server moved behind a front that answers 301 with the path kept: the library's redirect
            // probe finds it (for a root URL it probed "//PingHttp", 404 at the server, so each call went to the front).
            int port = OnThisMachine.FreePort();
            using var front = new System.Net.HttpListener();
            front.Prefixes.Add($"http://127.0.0.1:{port}/");
            front.Start();
            _ = System.Threading.Tasks.Task.Run(() => { while (true) { var c = front.GetContext(); c.Response.StatusCode = 301;
                c.Response.RedirectLocation = factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + c.Request.RawUrl; c.Response.Close(); } });
            license.MobileAppLogin($"http://127.0.0.1:{port}/", "nobody", "wrong", "d1", "phone", false, out _, out message, out code);
            Assert.True(code == EServerErrorCode.Login_Error, code + " " + message);

            // The server on a host named api.* (reached here through a proxy that takes that name alone) is
            // asked over SOAP at its SOAP address (any "/api" in the URL, the host's too, sent it as REST: no sign-in).
            var proxy = System.Net.Http.HttpClient.DefaultProxy;
            System.Net.Http.HttpClient.DefaultProxy = new System.Net.WebProxy(factory.ClientOptions.BaseAddress, false, new[] { "^(?!http://api\\.localhost)" });
            try { license.MobileAppLogin($"http://api.localhost:{factory.ClientOptions.BaseAddress.Port}/", "nobody", "wrong", "d1", "phone", false, out _, out message, out code); }
            finally { System.Net.Http.HttpClient.DefaultProxy = proxy; }
            Assert.True(code == EServerErrorCode.Login_Error, code + " " + message);

            // The server over http through a proxy (here the server itself) set with a user: the proxy user switched the
            // binding to https alone, so each call failed before it was sent.
            license.WebServiceUtils.UseProxy = true;
            license.WebServiceUtils.ProxyHost = "127.0.0.1";
            license.WebServiceUtils.ProxyPort = factory.ClientOptions.BaseAddress.Port;
            license.WebServiceUtils.ProxyUser = "someone";
            license.MobileAppLogin(factory.ClientOptions.BaseAddress.ToString(), "nobody", "wrong", "d1", "phone", false, out _, out message, out code);
            Assert.True(code == EServerErrorCode.Login_Error, code + " " + message);
        }

        // Job 12 over SOAP: the library's AnalyticsGetInfo reads the install of a key and computer. The server's message
        // class (part 004's AnalyticsInfo) wrote InstallID before ActivationKey, where the client's contract reads it after
        // CustomData3, so the client's ordered reader took nothing after the messages.
        [Fact]
        public void AnalyticsInfoOverSoapReachesTheCaller()
        {
            ServerDb.LoadSchema();
            ServerDb.SetProperty("security", "enableLegacyWebService", "true");
            using var licence = ServerHost.KeepLicence(true);
            using var factory = ServerHost.Listening(0, "encryptArgs", "false");
            ZallaTra.ZallaTraFactory.Initialize("odbc");
            var license = new QlmLicense(true, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;
            license.DefaultWebServiceUrl = factory.ClientOptions.BaseAddress.ToString();
            string install = "SOAPINFO" + Random.Shared.Next(1000000), key = "KEY" + install;
            ServerDb.Scalar("INSERT INTO AnalyticsInstalls (InstallID, ActivationKey, ComputerID, ComputerName, InstalledDate, LastAccessedDate) " +
                "VALUES (@id, @k, 'PC-SOAP', 'HOST-SOAP', '2026-12-01', '2026-12-10')", ("@id", install), ("@k", key));

            Assert.True(new QlmAnalytics(license).AnalyticsGetInfo(key, "PC-SOAP", out AnalyticsInfo ai, out string message), message);
            Assert.Equal((key, "HOST-SOAP", install), (ai.ActivationKey, ai.ComputerName, ai.InstallID));
        }

        // The server's logging level set over SOAP (the library's QlmLicense.UpdateLoggingLevel): part 011's message file,
        // built into the library, named another wire namespace than the server reads, so the request found no operation.
        // Then an event the library logs on the server (QlmLicense.LogEvent, job 11) is stored with its type: the library's
        // types are powers of two and the contract's are numbered from 0, and the type was cast by number, so an error
        // went as a warning and an information event threw.
        [Fact]
        public void LoggingLevelSetOverSoapIsStored()
        {
            ServerDb.LoadSchema();
            ServerDb.SetProperty("security", "enableLegacyWebService", "true");
            using var licence = ServerHost.KeepLicence(true);
            using var factory = ServerHost.Listening(0, "encryptArgs", "false");
            ZallaTra.ZallaTraFactory.Initialize("odbc");
            var license = new QlmLicense(true, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;
            int level = Random.Shared.Next(50, 500) * 2 + 1;
            string category = "SoapEvent" + Random.Shared.Next(1000000);

            Assert.True(license.UpdateLoggingLevel(factory.ClientOptions.BaseAddress.ToString(), level));
            Assert.Equal(level, Convert.ToInt32(ServerDb.Scalar("SELECT LoggingLevel FROM DbInfo WHERE ID = 0")));
            Assert.True(license.LogEvent(factory.ClientOptions.BaseAddress.ToString(), "client", 4242, QlmEventType.Error, category, "failed"));
            Assert.Equal((int)QlmEventType.Error, Convert.ToInt32(ServerDb.Scalar("SELECT Type FROM EventLog WHERE Category = @c", ("@c", category))));
        }

        // The customer lists over SOAP from a server out of reach: .Result wrapped the failed call in an AggregateException,
        // past the methods' WebException catch, and it left the library. Now the lists are null and the customers' reply
        // holds the failed call.
        [Fact]
        public void CustomerListsFromAnUnreachableServerOverSoapAreNull()
        {
            const string url = "http://127.0.0.1:9/qlmservice.asmx";
            var license = new QlmLicense(true, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;

            Assert.Null(license.GetCustomerEmails(url));
            Assert.Null(license.GetCustomersInfo(url, "Email", "=", "'nobody@example.com'", out string response));
            Assert.Contains(url, response);
        }

        // The floating licence's location asked over SOAP from a server out of reach: the failed call left the library
        // wrapped in an AggregateException; now no location is given and the message holds the failed call.
        [Fact]
        public void FloatingLicenseLocationFromAnUnreachableServerOverSoapIsEmpty()
        {
            const string url = "http://127.0.0.1:9/qlmservice.asmx";
            var license = new QlmLicense(true, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;

            Assert.False(license.GetFloatingLicenseLocation(url, "3144-F6C3-CB1B-B692", out string location, out string message));
            Assert.Equal(string.Empty, location);
            Assert.Contains(url, message);
        }

        // The organizations uploaded over SOAP to a server out of reach, and a customer's or a domain's customers' organization
        // set there: the failed call left the library wrapped in an AggregateException; now each fails with the failed call
        // in its output.
        [Fact]
        public void OrganizationsUploadToAnUnreachableServerOverSoapFails()
        {
            const string url = "http://127.0.0.1:9/qlmservice.asmx";
            var license = new QlmLicense(true, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;

            Assert.False(license.UploadOrganizations(url, "<Organizations/>", DateTime.UtcNow, out string output));
            Assert.Contains(url, output);
            Assert.False(license.UpdateCustomersOrganizationByDomain(url, "Example", out output));
            Assert.Contains(url, output);
            Assert.False(license.UpdateCustomerOrganization(url, "Example", "ann@email.example", out output));
            Assert.Contains(url, output);
        }

        // The remaining activations, an operation's state, an order, a user account's unlock and a data set asked over SOAP
        // from a server out of reach: the failed call left the library wrapped in an AggregateException; now the count is
        // unknown (-1), the operation off, no order rows, the unlock fails and the replies hold the failed call.
        [Fact]
        public void KeyAndAccountCallsToAnUnreachableServerOverSoapFail()
        {
            const string url = "http://127.0.0.1:9/qlmservice.asmx";
            var license = new QlmLicense(true, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;

            Assert.Equal(-1, license.GetRemainingActivations(url, "3144-F6C3-CB1B-B692", out string message));
            Assert.Contains(url, message);
            Assert.False(license.IsOperationEnabled(url, "Activate"));
            Assert.Null(license.GetOrder(url, "1", out string response));
            Assert.Contains(url, response);
            Assert.False(license.UnlockUserAccount(url, "nobody", out message));
            Assert.Contains(url, message);
            string dataSet = string.Empty;
            license.GetDataSet(url, "1=1", ref dataSet, out response);
            Assert.Contains(url, response);
        }

        // A ping with a timeout to a server that takes the connection and never answers: the token only kept the ping from
        // starting, so the wait ran on to the transport's own limit; now it ends at the timeout given.
        [Fact]
        public void PingWithTimeoutToAServerThatNeverAnswersTimesOut()
        {
            var silent = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            silent.Start();
            try
            {
                var license = new QlmLicense(true, string.Empty, string.Empty, string.Empty, false);
                var ping = license.PingWithTimeoutAsync($"http://127.0.0.1:{((System.Net.IPEndPoint)silent.LocalEndpoint).Port}/qlmservice.asmx", 500);
                Assert.True(ping.Wait(TimeSpan.FromSeconds(10)), "the ping outlived its timeout");
                Assert.Contains("timed out", ping.Result.response);
            }
            finally { silent.Stop(); }
        }

        // Signing in over SOAP to a server out of reach: the failed call left Login and AuthenticateUser wrapped in an
        // AggregateException; now the sign-in fails with the failed call in its message, and the check in its response.
        [Fact]
        public void LoginToAnUnreachableServerOverSoapFails()
        {
            const string url = "http://127.0.0.1:9/qlmservice.asmx";
            var license = new QlmLicense(true, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;

            Assert.False(license.Login(url, "nobody", "wrong", out string message));
            Assert.Contains(url, message);
            license.AuthenticateUser(url, "nobody", "wrong", out string response);
            Assert.Contains(url, response);
        }
    }
}
