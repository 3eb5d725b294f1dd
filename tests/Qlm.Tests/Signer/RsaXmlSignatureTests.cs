using System.Xml;
using IsUtils;
using Xunit;

namespace Qlm.Tests.Signer
{
    // The XML signature that the file signer (QlmSignFile) writes and the library checks: IsRSACrypt signs with the
    // private key and its check with the public key refuses the signed text once it is edited.
    public class RsaXmlSignatureTests
    {
        [Fact]
        public void SignedXmlVerifiesAndAnEditedCopyIsRefused()
        {
            var maker = new IsRSACrypt(string.Empty, 2048);
            Assert.True(maker.GenerateKeys(out string privateKey, out string publicKey));

            var signer = new IsRSACrypt(string.Empty, IsRSACrypt.GetBitStrengthFromPrivateKey(privateKey));
            signer.PrivateKey = privateKey;
            string signed = signer.SignXml("<QlmLicense><setting name=\"ProductID\" value=\"1\" /></QlmLicense>", false,
                                           IsRSACrypt.ESignatureAlgorithm.Sha256);

            var checker = new IsRSACrypt(string.Empty, 2048);
            checker.PublicKey = publicKey;
            Assert.True(checker.VerifyXml(signed));
            Assert.False(checker.VerifyXml(signed.Replace("value=\"1\"", "value=\"2\"")));
        }
    }
}
