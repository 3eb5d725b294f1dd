// Written (session 8, issue 3): SOAP DeleteActivationAttempts with a filter, behind the server's licence check.
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Hosting;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class SoapDeleteActivationAttemptsTests
    {
        private const string Ns = "http://www.licensing-vendor.example/qlmweb";

        // Job 9 (admin data): the activation attempts that a filter names are deleted, the others stay. The statement
        // "delete from ActivationAttempts where {0}" went through the written FormatString helper, which appended the
        // filter after the text instead of filling {0} in, so MariaDB got "... where {0}: <filter>" (syntax error).
        [Fact]
        public async Task FilteredAttemptsAreDeleted()
        {
            ServerDb.RunScript("002_QlmWebService/src/QlmWebService/QlmServerSchema.mariadb.sql");
            object legacy = ServerDb.Scalar("SELECT PropertyValue FROM ServerProperties WHERE Category='security' AND PropertyName='enableLegacyWebService'");
            if (legacy == null)
                ServerDb.Scalar("INSERT INTO ServerProperties (Category, PropertyName, PropertyValue, PropertyType) VALUES ('security', 'enableLegacyWebService', 'true', 'bool')");
            else
                ServerDb.Scalar("UPDATE ServerProperties SET PropertyValue='true' WHERE Category='security' AND PropertyName='enableLegacyWebService'");
            string tag = Guid.NewGuid().ToString("N").Substring(0, 12);
            string gone = "PC-A-" + tag, kept = "PC-B-" + tag;
            ServerDb.Scalar("INSERT INTO ActivationAttempts (ActivationKey, ComputerName, ComputerID, ActivationDate) VALUES " +
                "('KEY-ATT', 'HOST-ATT', @a, NOW()), ('KEY-ATT', 'HOST-ATT', @b, NOW())", ("@a", gone), ("@b", kept));
            bool saved = QlmWebService.Global.licenseValid;
            QlmWebService.Global.licenseValid = true;
            try
            {
                using var factory = new WebApplicationFactory<Program>().WithWebHostBuilder(b => b
                    .UseSetting("ConnectionStrings:DefaultConnection", ServerDb.ConnectionString)
                    .UseSetting("QlmWebServiceSettings:DbEngine", "Odbc")
                    .UseSetting("QlmWebServiceSettings:ConnectionString", ServerDb.OdbcConnectionString)
                    .UseSetting("encryptArgs", "false")
                    .ConfigureTestServices(s => s.RemoveAll<IHostedService>()));
                using var client = factory.CreateClient();
                ZallaTra.ZallaTraFactory.Initialize("odbc");
                string reply = await SoapSelectorTests.Post(client,
                    $"<DeleteActivationAttempts xmlns=\"{Ns}\"><eFilter>ComputerID = '{gone}'</eFilter></DeleteActivationAttempts>");

                Assert.DoesNotContain("<Error", reply);
                Assert.Equal(0L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM ActivationAttempts WHERE ComputerID=@a", ("@a", gone))));
                Assert.Equal(1L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM ActivationAttempts WHERE ComputerID=@b", ("@b", kept))));
            }
            finally
            {
                QlmWebService.Global.licenseValid = saved;
                ServerDb.Scalar("DELETE FROM ActivationAttempts WHERE ComputerID IN (@a, @b)", ("@a", gone), ("@b", kept));
                if (legacy == null)
                    ServerDb.Scalar("DELETE FROM ServerProperties WHERE Category='security' AND PropertyName='enableLegacyWebService'");
                else
                    ServerDb.Scalar("UPDATE ServerProperties SET PropertyValue=@v WHERE Category='security' AND PropertyName='enableLegacyWebService'", ("@v", legacy));
            }
        }
    }
}
