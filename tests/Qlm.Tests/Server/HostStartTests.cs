using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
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
    }
}
