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
        }
    }
}
