using System;
using System.Diagnostics;

namespace QlmServerInstaller
{
    /// <summary>
    /// Holds the outcome of the DISM check and install. ExitCode, StdOut and StdErr gather output
    /// across all DISM calls that ran.
    /// </summary>
    public class WebSocketFeatureResult
    {
        // Whether the feature was already installed when checked
        public bool IsInstalledBefore { get; set; }

        // Whether the feature is installed after the attempted install
        public bool IsInstalledAfter { get; set; }

        // Whether an install was attempted
        public bool AttemptedInstall { get; set; }

        // Process exit code for last command executed
        public int ExitCode { get; set; }

        // Captured standard output from the commands
        public string StdOut { get; set; } = string.Empty;

        // Captured standard error from the commands
        public string StdErr { get; set; } = string.Empty;

        // Error message if something went wrong (empty when success)
        public string ErrorMessage { get; set; } = string.Empty;
    }

    public static class WebSocketInstaller
    {
        // Windows optional feature name for IIS WebSockets
        private const string PrimaryFeatureName = "IIS-WebSockets";

        /// <summary>
        /// Check whether the IIS WebSockets feature is enabled. If not, attempt to install it with DISM.
        /// Returns a WebSocketFeatureResult describing what happened.
        /// </summary>
        public static WebSocketFeatureResult EnsureWebSocketsEnabled()
        {
            var result = new WebSocketFeatureResult();

            try
            {

                // Use DISM to check current state
                var checkCmd = $"/Online /Get-FeatureInfo /FeatureName:{PrimaryFeatureName}";
                var (exitCode, stdOut, stdErr) = RunProcessCaptureOutput("dism.exe", checkCmd);

                result.ExitCode = exitCode;
                result.StdOut = stdOut;
                result.StdErr = stdErr;
                result.IsInstalledAfter = false;

                if (exitCode != 0)
                {
                    result.ErrorMessage = $"Detection failed (DISM Get-FeatureInfo). Exit code: {exitCode}";
                    return result;
                }

                // DISM reports the state in plain text, so the check is a case-insensitive search
                // for "State : Enabled" in its output.
                var enabled = (stdOut ?? string.Empty).IndexOf("State : Enabled", StringComparison.OrdinalIgnoreCase) >= 0;
                result.IsInstalledBefore = enabled;
                if (enabled)
                {
                    result.IsInstalledAfter = true;
                    return result;
                }

                // Not enabled - attempt to enable (requires elevation)
                result.AttemptedInstall = true;

                Console.WriteLine($"Installing WebSockets feature (this may take a moment)...");
                // /All also enables parent features the WebSockets feature needs; /NoRestart keeps
                // DISM from rebooting the host during setup.
                var enableCmd = $"/Online /Enable-Feature /FeatureName:{PrimaryFeatureName} /All /NoRestart";
                var (exitCode2, stdOut2, stdErr2) = RunProcessCaptureOutput("dism.exe", enableCmd);
                result.StdOut += Environment.NewLine + stdOut2;
                result.StdErr += Environment.NewLine + stdErr2;
                result.ExitCode = exitCode2;

                // A nonzero exit also covers runs without elevation, since enabling a feature
                // needs admin rights.
                // 3010 is ERROR_SUCCESS_REBOOT_REQUIRED: the feature was enabled but a restart is pending.
                if (exitCode2 != 0 && exitCode2 != 3010)
                {

                    result.ErrorMessage = $"Installation command failed (DISM Enable-Feature). Exit code: {exitCode2}";
                    return result;
                }

                // Verify the feature became enabled
                var (exitCode3, stdOut3, stdErr3) = RunProcessCaptureOutput("dism.exe", checkCmd);
                result.StdOut += Environment.NewLine + stdOut3;
                result.StdErr += Environment.NewLine + stdErr3;
                result.ExitCode = exitCode3;

                if (exitCode3 == 0)
                {
                    result.IsInstalledAfter = (stdOut3 ?? string.Empty).IndexOf("State : Enabled", StringComparison.OrdinalIgnoreCase) >= 0;
                    if (!result.IsInstalledAfter)
                    {
                        result.ErrorMessage = "Feature not reported as Enabled after installation.";
                    }
                }
                else
                {
                    result.ErrorMessage = $"Post-install verification failed.";
                }

                return result;
            }
            catch (Exception ex)
            {
                // Any exception, such as dism.exe not being found, is returned as an error message
                // instead of thrown, so callers only need to check the result.
                result.ErrorMessage = ex.ToString();
                return result;
            }
        }

        private static (int exitCode, string stdOut, string stdErr) RunProcessCaptureOutput(string fileName, string args)
        {
            var psi = new ProcessStartInfo
            {
                FileName = fileName,
                Arguments = args,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                CreateNoWindow = true
            };

            using (var p = Process.Start(psi))
            {
                if (p == null) return (-1, string.Empty, "Failed to start process");

                // Stdout is read to the end before stderr. A process that fills the stderr pipe
                // while stdout is still open could block both sides.
                var stdout = p.StandardOutput.ReadToEnd();
                var stderr = p.StandardError.ReadToEnd();
                // Called after both streams reach end of file, so ExitCode is safe to read.
                p.WaitForExit();
                return (p.ExitCode, stdout, stderr);
            }
        }
    }
}
