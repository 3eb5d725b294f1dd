using System.IO;
using IsUtils;
using QlmLicenseLib;
using Xunit;

namespace Qlm.Tests.Signer
{
    // The XML signature that the file signer (QlmSignFile) writes with IsRSACrypt and the product's private key, and
    // the library's own check of a signed settings file (QlmLicense.ValidateSettingsFile against the product's public
    // key), which refuses the file once it is edited.
    public class RsaXmlSignatureTests
    {
        [Fact]
        public void SignedSettingsFilePassesTheLibraryCheckAndAnEditedCopyIsRefused()
        {
            var maker = new IsRSACrypt(string.Empty, 2048);
            Assert.True(maker.GenerateKeys(out string privateKey, out string publicKey));

            var signer = new IsRSACrypt(string.Empty, IsRSACrypt.GetBitStrengthFromPrivateKey(privateKey));
            signer.PrivateKey = privateKey;
            string signed = signer.SignXml("<QlmLicense><setting name=\"ProductID\" value=\"1\" /></QlmLicense>", false,
                                           IsRSACrypt.ESignatureAlgorithm.Sha256);
            string file = Path.GetTempFileName();
            File.WriteAllText(file, signed, System.Text.Encoding.UTF8);

            var license = new QlmLicense(true, string.Empty, string.Empty, string.Empty, false);
            license.RsaPublicKey = publicKey;
            Assert.True(license.ValidateSettingsFile(file, out string error), error);

            File.WriteAllText(file, signed.Replace("value=\"1\"", "value=\"2\""), System.Text.Encoding.UTF8);
            Assert.False(license.ValidateSettingsFile(file, out error));
            File.Delete(file);
        }
    }
}
