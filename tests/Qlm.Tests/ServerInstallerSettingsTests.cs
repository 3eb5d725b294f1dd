using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using IsUtils;
using Xunit;

namespace Qlm.Tests
{
    /// <summary>
    /// The server installer's settings job (part 006, issue 7): legacy settings are read from the old server's
    /// config and written into the appsettings.json files, through IsUtils.IsSetupUpgrade, which ServerInstaller calls.
    /// </summary>
    public class ServerInstallerSettingsTests
    {
        [Fact]
        public void LegacySettingsAreCarriedIntoAppSettings()
        {
            string dir = Path.Combine(Path.GetTempPath(), "qlm-installer-" + Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(dir, "QlmLicenseServer"));
            File.WriteAllText(Path.Combine(dir, "QlmLicenseServer", "QlmLicenseServe.dll.config"),
                "<configuration><appSettings>" +
                "<add key='QlmCommunicationEncryptionKey' value='{comm-key}'/>" +
                "<add key='QlmAdminEncryptionKey' value='{admin-key}'/>" +
                "</appSettings><connectionStrings>" +
                "<add name='qlmData' connectionString='Server=db1;Database=qlm; Integrated Security=SSPI'/>" +
                "</connectionStrings></configuration>");
            string appSettings = Path.Combine(dir, "QlmLicenseServer", "appsettings.json");
            File.WriteAllText(appSettings,
                "{ \"ConnectionStrings\": { \"QlmLicenseServer\": \"\" }, // old\n \"QlmSettings\": { \"communicationEncryptionKey\": \"\" }, }");

            Assert.True(IsSetupUpgrade.ExtractLegacySettings(dir, out string conn, out string comm, out string admin,
                out string url, out List<string> log));
            Assert.Equal("{comm-key}", comm);
            Assert.Equal("{admin-key}", admin);

            Assert.True(IsSetupUpgrade.UpdateAllAppSettings(dir, conn, comm, admin, url, out log));
            JsonNode root = JsonNode.Parse(File.ReadAllText(appSettings));
            Assert.Equal("{comm-key}", (string)root["QlmSettings"]["communicationEncryptionKey"]);
            Assert.Equal("{admin-key}", (string)root["QlmSettings"]["AdminEncryptionKey"]);
            // The SSPI entry is stripped and the data-directory marker added.
            Assert.Equal("Server=db1;Database=qlm;|DataDirectory|", (string)root["ConnectionStrings"]["QlmLicenseServer"]);
            Directory.Delete(dir, true);
        }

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
