using System.IO;
using System.Reflection;
using System.Text.Json.Nodes;
using Xunit;

namespace Qlm.Tests
{
    /// <summary>
    /// The server installer (part 006) from its start: Program.Main of the QlmServerInstaller assembly.
    /// </summary>
    [Collection("Console")]
    public class ServerInstallerTests
    {
        private static int RunInstaller(params string[] args)
        {
            MethodInfo main = typeof(QlmServerInstaller.ServerInstaller).Assembly.EntryPoint;
            return (int)main.Invoke(null, new object[] { args });
        }

        private static string NewMainDirectory()
        {
            string dir = Path.Combine(Path.GetTempPath(), "qlm-installer-" + Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(dir, "QlmLicenseServer"));
            return dir;
        }

        [Fact]
        public void UpdateSettingsCarriesLegacyKeysIntoAppSettings()
        {
            string dir = NewMainDirectory();
            File.WriteAllText(Path.Combine(dir, "QlmLicenseServer", "QlmLicenseServe.dll.config"),
                "<configuration><appSettings><add key='QlmCommunicationEncryptionKey' value='{comm}'/>" +
                "<add key='QlmAdminEncryptionKey' value='{admin}'/></appSettings><connectionStrings>" +
                "<add name='qlmData' connectionString='Server=db1;Database=qlm'/></connectionStrings></configuration>");
            string appSettings = Path.Combine(dir, "QlmLicenseServer", "appsettings.json");
            File.WriteAllText(appSettings, "{ \"ConnectionStrings\": { \"QlmLicenseServer\": \"\" }, \"QlmSettings\": { \"communicationEncryptionKey\": \"\" } }");
            // The old Portal's web service URL (Portal/AdeWebApi) is carried over as the one under ADE.
            Directory.CreateDirectory(Path.Combine(dir, "Portal"));
            File.WriteAllText(Path.Combine(dir, "Portal", "Web.config"), "<configuration><appSettings><add key='QlmCommunicationEncryptionKey' value='c'/>" +
                "<add key='QlmAdminEncryptionKey' value='a'/><add key='QlmConnectionString' value='Server=db1'/>" +
                "<add key='QlmWebUrl' value='http://host1/Qlm/Portal/AdeWebApi'/></appSettings></configuration>");
            File.WriteAllText(Path.Combine(dir, "Portal", "appsettings.json"), "{ \"QlmSettings\": { \"WebServiceUrl\": \"\" }, \"AllowedHosts\": \"*\" }");

            Assert.Equal(0, RunInstaller("--update-settings", "--main-directory", "\"" + dir + "\""));

            JsonNode root = JsonNode.Parse(File.ReadAllText(appSettings));
            Assert.Equal("{comm}", (string)root["QlmSettings"]["communicationEncryptionKey"]);
            Assert.Equal("{admin}", (string)root["QlmSettings"]["AdminEncryptionKey"]);
            Assert.Equal("Server=db1;Database=qlm;|DataDirectory|", (string)root["ConnectionStrings"]["QlmLicenseServer"]);
            root = JsonNode.Parse(File.ReadAllText(Path.Combine(dir, "Portal", "appsettings.json")));
            Assert.Equal("http://host1/Qlm/ADE/AdeWebApi", (string)root["QlmSettings"]["WebServiceUrl"]);
            // The site's host filtering takes host names only: a scheme in AllowedHosts refused every request (400).
            Assert.Equal("host1", (string)root["AllowedHosts"]);

            // A customer site's URL is carried when it holds <add name='qlmData' connectionString=..>.
            File.Delete(Path.Combine(dir, "Portal", "Web.config"));
            Directory.CreateDirectory(Path.Combine(dir, "ADE", "QlmCustomerSite"));
            File.WriteAllText(Path.Combine(dir, "ADE", "QlmCustomerSite", "Web.config"), "<configuration><connectionStrings>" +
                "<add name='qlmData' connectionString='Server=db1'/></connectionStrings><applicationSettings>" +
                "<Qlm構成.Properties.Settings><setting name='QlmCommunicationEncryptionKey'><value>c</value></setting>" +
                "<setting name='QlmAdminEncryptionKey'><value>a</value></setting><setting name='QlmWebServiceUrl'>" +
                "<value>http://host2/qlm</value></setting></Qlm構成.Properties.Settings></applicationSettings></configuration>");
            Assert.Equal(0, RunInstaller("--update-settings", "-d", dir));
            root = JsonNode.Parse(File.ReadAllText(Path.Combine(dir, "Portal", "appsettings.json")));
            Assert.Equal("http://host2/qlm", (string)root["QlmSettings"]["WebServiceUrl"]);

            // The site's URL is carried too when the site holds no keys and no connection string.
            File.WriteAllText(Path.Combine(dir, "ADE", "QlmCustomerSite", "Web.config"), "<configuration><applicationSettings>" +
                "<Qlm構成.Properties.Settings><setting name='QlmWebServiceUrl'><value>http://host3/qlm</value></setting>" +
                "</Qlm構成.Properties.Settings></applicationSettings></configuration>");
            Assert.Equal(0, RunInstaller("--update-settings", "-d", dir));
            root = JsonNode.Parse(File.ReadAllText(Path.Combine(dir, "Portal", "appsettings.json")));
            Assert.Equal("http://host3/qlm", (string)root["QlmSettings"]["WebServiceUrl"]);
        }

        [Fact]
        public void UpdateSettingsTakesTheCommandLineConnectionAndGeneratesKeys()
        {
            string dir = NewMainDirectory();
            string appSettings = Path.Combine(dir, "QlmLicenseServer", "appsettings.json");
            File.WriteAllText(appSettings, "{ \"ConnectionStrings\": { \"QlmLicenseServer\": \"\" }, \"QlmSettings\": { \"communicationEncryptionKey\": \"\" } }");

            // The connection string given on the command line is written too (its usage's example).
            Assert.Equal(0, RunInstaller("--update-settings", "-d", dir, "--connection-string", "Server=db2;Database=qlm"));

            JsonNode root = JsonNode.Parse(File.ReadAllText(appSettings));
            Assert.StartsWith("Server=db2;Database=qlm", (string)root["ConnectionStrings"]["QlmLicenseServer"]);
            string key = (string)root["QlmSettings"]["communicationEncryptionKey"];
            Assert.StartsWith("{", key);
            Assert.EndsWith("}", key);
            Assert.True(key.Length > 30);
        }

        [Fact]
        public void UninstallSucceedsAndLogs()
        {
            string dir = NewMainDirectory();
            Assert.Equal(0, RunInstaller("--uninstall", "--main-directory", dir));
            Assert.Contains("Uninstallation completed.", File.ReadAllText(Path.Combine(dir, "qlmInstaller.log")));
            // No appcmd here: every pool fails, and the log says so.
            Assert.Equal(1, RunInstaller("--create-pools", "-d", dir));
            Assert.Contains("At least one IIS application pool could not be created.", File.ReadAllText(Path.Combine(dir, "qlmInstaller.log")));
        }

        [Fact]
        public void UpgradeSchemaAloneTakesTheCommandLineUrl()
        {
            string dir = NewMainDirectory();
            // Nothing listens on port 1 of this machine: the call is refused and the installer logs the result.
            Assert.Equal(0, RunInstaller("--upgrade-schema", "-d", dir, "--webservice-url", "http://127.0.0.1:1/qlm/api"));
            Assert.Contains("Upgrading database schema using: http://127.0.0.1:1/qlm/api", File.ReadAllText(Path.Combine(dir, "qlmInstaller.log")));

            // An install of a v20 host (its marker written) takes the command line's URL over the customer site's.
            foreach (string file in new[] { @"QlmLicenseServerNetCore\upgradeTov20.txt", @"TelbeDex\appsettings.json" })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, file)));
                File.WriteAllText(Path.Combine(dir, file), "{ \"QlmSettings\": { \"WebServiceUrl\": \"http://127.0.0.1:1/site/api\" } }");
            }
            Assert.Equal(0, RunInstaller("--install", "-d", dir, "--webservice-url", "http://127.0.0.1:1/cli/api"));
            Assert.Contains("Upgrading database schema using: http://127.0.0.1:1/cli/api", File.ReadAllText(Path.Combine(dir, "qlmInstaller.log")));
        }

        [Fact]
        public void AnUnknownOptionAloneIsNoAction()
        {
            Assert.Equal(1, RunInstaller("--bogus"));
        }
    }
}
