// Written (session 8, issue 3): SOAP AuthenticateUser as the clients send it, behind the server's licence check.
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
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
            ServerDb.LoadSchema(odbc: true);
            ServerDb.SetProperty("security", "enableLegacyWebService", "true");
            string name = "auth" + Guid.NewGuid().ToString("N").Substring(0, 10);
            using var licence = ServerHost.KeepLicence(true);
            using var factory = ServerHost.Create("encryptArgs", "false");
            using var scope = factory.Services.CreateScope();
            var users = scope.ServiceProvider.GetRequiredService<UserManager<QlmServerUtils.QlmIdentityUser>>();
            try
            {
                Assert.True(users.CreateAsync(new QlmServerUtils.QlmIdentityUser { UserName = name, Email = name + "@example.test" }, "Pw-" + name + "!9").Result.Succeeded);
                using var client = factory.CreateClient();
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
                var user = users.FindByNameAsync(name).Result;
                if (user != null) users.DeleteAsync(user).Wait();
            }
        }
    }
}
