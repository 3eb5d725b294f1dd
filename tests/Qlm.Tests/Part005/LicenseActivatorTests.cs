using System;
using System.Reflection;
using Xunit;

namespace Qlm.Tests
{
    /// <summary>The login-fingerprint tool (part 005 LicenseActivator.cs, its own program) from its start.</summary>
    [Collection("Console")]
    public class LicenseActivatorTests
    {
        private static readonly Assembly Program = Assembly.Load("LicenseActivator");

        [Fact]
        public void PrintsTheLoginFingerprint()
        {
            string output = FingerPrintTests.Run(Program, "USERID", "1", "PASSWORD", "secret");
            Assert.Contains("Creating Fingerprint for userid 1", output);
            Assert.DoesNotContain("secret", output);
            string line = Array.Find(output.Split(Environment.NewLine), l => l.StartsWith("Success : Fingerprint "));
            Assert.NotNull(line);
            uint first = uint.Parse(line.Substring("Success : Fingerprint ".Length));
            string again = FingerPrintTests.Run(Program, "USERID", "1", "PASSWORD", "other");
            Assert.DoesNotContain(line, again);
            Assert.NotEqual(0u, first);
        }

        [Fact]
        public void AMissingPasswordIsABadArgument()
        {
            string output = FingerPrintTests.Run(Program, "USERID", "1");
            Assert.Contains("L_ERR_BADARGS", output);
            Assert.DoesNotContain("Creating Fingerprint", output);
            Assert.Contains("L_ERR_BADARGS", FingerPrintTests.Run(Program, "PASSWORD", "secret", "USERID"));
            Assert.Contains("L_ERR_BADARGS", FingerPrintTests.Run(Program, "USERID", "1", "PASSWORD"));
        }
    }
}
