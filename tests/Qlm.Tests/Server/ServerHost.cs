// Written for the tests of several parts: the blocks they repeated, kept once: part 002's licence server started in
// this process on the test database (ODBC engine, hosted services off), the library's SOAP client of it, and the server's
// cached licence state (Global.licenseValid and licenseMessage) set by a test and given back after it.
using System;
using System.ServiceModel;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Hosting;
using QlmWebService;

namespace Qlm.Tests.Server
{
    internal static class ServerHost
    {
        /// <summary>The server in this process; more settings as name, value pairs.</summary>
        public static WebApplicationFactory<Program> Create(params string[] settings) => Build(null, settings);

        /// <summary>The server started on a port of this machine (0: a free one; ClientOptions.BaseAddress names it).</summary>
        public static WebApplicationFactory<Program> Listening(int port, params string[] settings)
        {
            var factory = Build("http://127.0.0.1:" + port, settings);
            factory.UseKestrel(port);
            factory.StartServer();
            return factory;
        }

        private static WebApplicationFactory<Program> Build(string url, string[] settings) =>
            new WebApplicationFactory<Program>().WithWebHostBuilder(b =>
            {
                if (url != null) b.UseUrls(url);
                b.UseSetting("ConnectionStrings:DefaultConnection", ServerDb.ConnectionString)
                    .UseSetting("QlmWebServiceSettings:DbEngine", "Odbc")
                    .UseSetting("QlmWebServiceSettings:ConnectionString", ServerDb.OdbcConnectionString)
                    .ConfigureTestServices(s => s.RemoveAll<IHostedService>());
                for (int i = 0; i < settings.Length; i += 2) b.UseSetting(settings[i], settings[i + 1]);
            });

        /// <summary>The library's SOAP client of the server's legacy endpoint (switched on by its server property).</summary>
        public static QlmLicenseLib.QlmWebService.QlmService SoapClient(WebApplicationFactory<Program> server)
        {
            ServerDb.SetProperty("security", "enableLegacyWebService", "true");
            return new QlmLicenseLib.QlmWebService.QlmService(new BasicHttpBinding(), new EndpointAddress(server.ClientOptions.BaseAddress));
        }

        /// <summary>Keeps the server's licence state (setting licenseValid where given) and gives it back on Dispose.</summary>
        public static IDisposable KeepLicence(bool? valid = null)
        {
            var kept = new Kept(Global.licenseValid, Global.licenseMessage);
            if (valid != null) Global.licenseValid = valid.Value;
            return kept;
        }

        /// <summary>The state the server's licence check leaves when it refuses, with its message.</summary>
        public static void RefuseLicence(string message = "The license of the license server is not valid (test).")
        {
            Global.licenseValid = false;
            Global.licenseMessage = message;
        }

        private sealed record Kept(bool Valid, string Message) : IDisposable
        {
            public void Dispose() { Global.licenseValid = Valid; Global.licenseMessage = Message; }
        }
    }
}
