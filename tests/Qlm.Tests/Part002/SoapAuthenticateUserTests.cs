// Written (session 8, issue 3): SOAP AuthenticateUser as the clients send it, behind the server's licence check.
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Hosting;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class SoapAuthenticateUserTests
    {
        private const string Ns = "http://www.licensing-vendor.example/qlmweb";

        // Job 11 through SOAP: an account's name and password, posted as every client copy's AuthenticateUser message
        // names them (username, ePwd), are checked against the server's Identity store. The server's request class read
        // the password under "Password", so every client's password arrived empty and was refused.
        [Fact]
        public async Task ClientsPasswordElementIsChecked()
        {
            ServerDb.RunScript("002_QlmWebService/src/QlmWebService/QlmServerSchema.mariadb.sql");
            object legacy = ServerDb.Scalar("SELECT PropertyValue FROM ServerProperties WHERE Category='security' AND PropertyName='enableLegacyWebService'");
            if (legacy == null)
                ServerDb.Scalar("INSERT INTO ServerProperties (Category, PropertyName, PropertyValue, PropertyType) VALUES ('security', 'enableLegacyWebService', 'true', 'bool')");
            else
                ServerDb.Scalar("UPDATE ServerProperties SET PropertyValue='true' WHERE Category='security' AND PropertyName='enableLegacyWebService'");
            string name = "auth" + Guid.NewGuid().ToString("N").Substring(0, 10);
            bool saved = QlmWebService.Global.licenseValid;
            QlmWebService.Global.licenseValid = true;
            using var factory = new WebApplicationFactory<Program>().WithWebHostBuilder(b => b
                .UseSetting("ConnectionStrings:DefaultConnection", ServerDb.ConnectionString)
                .UseSetting("QlmWebServiceSettings:DbEngine", "Odbc")
                .UseSetting("QlmWebServiceSettings:ConnectionString", ServerDb.OdbcConnectionString)
                .UseSetting("encryptArgs", "false")
                .ConfigureTestServices(s => s.RemoveAll<IHostedService>()));
            using var scope = factory.Services.CreateScope();
            var users = scope.ServiceProvider.GetRequiredService<UserManager<QlmServerUtils.QlmIdentityUser>>();
            try
            {
                Assert.True(users.CreateAsync(new QlmServerUtils.QlmIdentityUser { UserName = name, Email = name + "@example.test" }, "Pw-" + name + "!9").Result.Succeeded);
                using var client = factory.CreateClient();
                ZallaTra.ZallaTraFactory.Initialize("odbc");
                string Authenticate(string password) =>
                    $"<AuthenticateUser xmlns=\"{Ns}\"><username>{name}</username><ePwd>{password}</ePwd></AuthenticateUser>";

                string accepted = await SoapSelectorTests.Post(client, Authenticate("Pw-" + name + "!9"));
                Assert.Contains("AuthenticationSucceeded", accepted);
                Assert.DoesNotContain("<error", accepted);
                string refused = await SoapSelectorTests.Post(client, Authenticate("wrong-password"));
                Assert.Contains("<error_code>2103</error_code>", refused);
            }
            finally
            {
                QlmWebService.Global.licenseValid = saved;
                var user = users.FindByNameAsync(name).Result;
                if (user != null) users.DeleteAsync(user).Wait();
                if (legacy == null)
                    ServerDb.Scalar("DELETE FROM ServerProperties WHERE Category='security' AND PropertyName='enableLegacyWebService'");
                else
                    ServerDb.Scalar("UPDATE ServerProperties SET PropertyValue=@v WHERE Category='security' AND PropertyName='enableLegacyWebService'", ("@v", legacy));
            }
        }
    }
}
