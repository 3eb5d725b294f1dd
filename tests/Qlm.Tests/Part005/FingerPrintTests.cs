extern alias fingerprint;
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace Qlm.Tests
{
    /// <summary>The fingerprint report (part 005 Program.cs) and the login-fingerprint tool (part 005 LicenseActivator) from their starts.</summary>
    [Collection("Console")]
    public class FingerPrintTests
    {
        internal static string Run(Assembly program, params string[] args)
        {
            TextWriter old = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                MethodInfo main = program.EntryPoint;
                main.Invoke(null, main.GetParameters().Length == 0 ? null : new object[] { args });
            }
            finally
            {
                Console.SetOut(old);
            }
            return output.ToString();
        }

        private static string Value(string report, string label, int occurrence)
        {
            string[] lines = report.Split(Environment.NewLine);
            int seen = 0;
            foreach (string line in lines)
            {
                string[] parts = line.Split((char)25);
                if (parts.Length == 2 && parts[0] == label && seen++ == occurrence)
                    return parts[1];
            }
            return null;
        }

        [Fact]
        public void ReportPrintsTheSameFingerprintTwice()
        {
            string report = Run(typeof(fingerprint::QlmFingerPrintLib.QlmFingerPrint).Assembly);

            Assert.Contains("QlmFingerPrint V20.1", report);
            Assert.Equal("FP1", Value(report, "fingerPrintFormat", 0));
            Assert.Equal(Environment.ProcessorCount.ToString(), Value(report, "fpProcessorCount", 0));
            // hashValue stands four times: system-id parts and fingerprint, in both blocks.
            Assert.Equal(64, Value(report, "hashValue", 1).Length);
            Assert.Equal(Value(report, "hashValue", 1), Value(report, "hashValue", 3));
            Assert.Equal(Value(report, "hashValue", 0), Value(report, "hashValue", 2));
        }
    }
}
