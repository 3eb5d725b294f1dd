using System;
using System.IO;
using Xunit;

namespace Qlm.Tests.Cli
{
    /// <summary>QlmCli's jobs, run through its own Main.</summary>
    [Collection("QlmCli")]
    public class QlmCliJobTests
    {
        [Fact]
        public void Help_IsAUsageError()
        {
            var run = QlmCliRunner.Run("/?");

            Assert.Equal(3, run.ExitCode);
            Assert.Contains("/activationKey", run.Out);
        }

        // A key and a settings file but neither /activate nor /deactivate: nothing to do, usage error.
        [Fact]
        public void MissingAction_IsAUsageError()
        {
            var run = QlmCliRunner.Run("/settings", "any.xml", "/activationKey", "TEST-KEY");

            Assert.Equal(3, run.ExitCode);
            Assert.Contains("Missing required arguments", run.Err);
        }

        [Fact]
        public void MissingSettingsFile_IsAUsageError()
        {
            string missing = Path.Combine(Path.GetTempPath(), "qlm-missing-" + Guid.NewGuid().ToString("N") + ".xml");

            var run = QlmCliRunner.Run("/settings", missing, "/activationKey", "TEST-KEY", "/activate");

            Assert.Equal(3, run.ExitCode);
            Assert.Contains("Settings file not found", run.Err);
        }

        // From the start the settings file of the product is refused: the library cannot read the
        // fields it protects (its settings key does not decrypt in this repository), so the public
        // key that checks the file's signature is never loaded.
        [Fact]
        public void Activate_FromTheStart_RefusesTheSettingsFile()
        {
            string settings = new TestProduct().WriteSettings("http://127.0.0.1:9/qlmservice/api");

            var run = QlmCliRunner.Run("/settings", settings, "/activationKey", "TEST-KEY", "/activate");

            Assert.Equal(3, run.ExitCode);
            Assert.Contains("Settings file validation failed", run.Err);
        }
    }
}
