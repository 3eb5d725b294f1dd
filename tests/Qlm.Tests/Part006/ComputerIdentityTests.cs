using QlmLicenseLib;
using Xunit;

namespace Qlm.Tests
{
    /// <summary>
    /// A rule the computer identities rest on (QlmHardware.IsValidIdentifier1/2, which GetUniqueSystemIdentifier1 and the
    /// combined identifier ask of each hardware serial): a firmware placeholder is not taken as this computer's id.
    /// The list's "XXXXXXXX" and "NULL" were compared with the lower-cased serial, so they passed.
    /// </summary>
    public class ComputerIdentityTests
    {
        [Fact]
        public void UpperCasePlaceholderSerialIsNotAnIdentity()
        {
            var hardware = new QlmHardware();
            Assert.False(hardware.IsValidIdentifier1("XXXXXXXXXXXX"));
            // Under Turkish rules too (there I lowers to a dotless i, so the placeholders and the host's
            // exception patterns written with an I passed)
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("tr-TR");
            try
            {
                Assert.False(hardware.IsValidIdentifier1("TO BE FILLED BY O.E.M."));
                Assert.False(hardware.IsValidIdentifier2("CHASSISSERIALNUMBER"));
                hardware.UniqueSystemIdentifierExceptions = "^VMI";
                Assert.False(hardware.IsValidIdentifier1("vmi-0042"));
            }
            finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
            // In a container (the setting QlmHardware reads) the combined identifier is the container's name;
            // ECombinedLicenseBinding.All held neither its bit (512) nor the computer system's (256): never asked
            System.Environment.SetEnvironmentVariable("QLM_RUNNING_IN_DOCKER_CONTAINER", "true");
            try { hardware.GetUniqueSystemIdentifierEx2(out string log); Assert.Contains("Using DockerContainer", log); }
            finally { System.Environment.SetEnvironmentVariable("QLM_RUNNING_IN_DOCKER_CONTAINER", null); }
        }
    }
}
