using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Xunit;

namespace Qlm.Tests.Server
{
    [Collection("ZallaTraEngine")]
    public class HostStartTests
    {
        // The licence server's start (part 002 Program.cs): its services (EF and identity stores on MariaDB, password
        // policy, usage metering) are built and the pipeline answers with the API description Program.cs titles.
        [Fact]
        public async Task ServerStartsAndDescribesItsApi()
        {
            using var factory = new WebApplicationFactory<Program>().WithWebHostBuilder(b =>
                b.UseSetting("ConnectionStrings:DefaultConnection", ServerDb.ConnectionString));
            using var client = factory.CreateClient();

            var response = await client.GetAsync("/openapi/v1.json");

            Assert.Equal(200, (int)response.StatusCode);
            Assert.Contains("QLM License Server API", await response.Content.ReadAsStringAsync());
        }

        // The server's own settings (QlmWebServiceSettings: DbEngine, connection string...) come from the configuration
        // section of that name, which the services read through IOptions (QlmWebServiceHelper selects the ODBC engine
        // from DbEngine); the connection string falls back to DefaultConnection only when the section sets none.
        [Fact]
        public void ServerSettingsComeFromTheirConfigurationSection()
        {
            using var factory = ServerHost.Create();

            var settings = factory.Services.GetRequiredService<IOptions<QlmWebService.QlmWebServiceSettings>>().Value;

            Assert.Equal("Odbc", settings.DbEngine);
            Assert.Equal(ServerDb.OdbcConnectionString, settings.ConnectionString);
        }
    }
}
