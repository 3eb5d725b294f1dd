using System.IO;
using IsUtils;
using Xunit;

namespace Qlm.Tests
{
    /// <summary>
    /// A rule the installer's schema step rests on: where it finds the web service URL in an appsettings.json
    /// (IsUtils.IsSetupUpgrade, called by ServerInstaller.GetWebServiceUrl).
    /// </summary>
    public class ServerInstallerSettingsTests
    {
        [Fact]
        public void WebServiceUrlFallsBackToTheRootWhenTheSectionHoldsNone()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "{ \"QlmSettings\": { \"WebServiceUrl\": \" \" }, \"WebServiceUrl\": \"http://localhost/qlm/api\" }");
            Assert.True(IsSetupUpgrade.TryExtractWebServiceUrlFromAppSettings(file, out string url));
            Assert.Equal("http://localhost/qlm/api", url);
            File.Delete(file);
        }
    }
}
