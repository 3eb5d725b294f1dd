using System;
using System.IO;
using System.Reflection;
using System.Security;
using System.Xml;
using IsUtils;
using QlmLicenseLib;
using Xunit;

namespace Qlm.Tests.Signer
{
    // The file signer QlmSignFile (part 013 FileSigner.cs) from its start. Its switches are hidden strings, so they
    // are the numbers the StringTable stand-in returns: 4517 products file, 6323 file to sign, 6685 product id,
    // 6692 major, 6388 minor, 4613 algorithm. It writes to the console, so it shares QlmCli's collection.
    [Collection("QlmCli")]
    public class FileSignerTests
    {
        static readonly Assembly Signer = Assembly.Load("QlmSignFile");

        static string Run(params string[] args)
        {
            var output = new StringWriter();
            TextWriter saved = Console.Out;
            Console.SetOut(output);
            try { Signer.EntryPoint.Invoke(null, new object[] { args }); }
            finally { Console.SetOut(saved); }
            return output.ToString();
        }

        static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "qlmsign-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void SignsTheCopyWithTheProductKeyAndTheCheckRefusesItOnceEdited()
        {
            string dir = NewFolder();
            var keys = new IsRSACrypt(string.Empty, 2048);
            keys.GenerateKeys(out string privateKey, out string publicKey);
            string products = Path.Combine(dir, "products.xml");
            File.WriteAllText(products, "<PRODUCTS Version=\"1.0\"><PRODUCT ID=\"7\" Name=\"Demo\" Major=\"2\" Minor=\"1\" EncryptionKey=\"{B6163D99-F46A-4580-BB42-BF276A507A14}\""
                + " GUID=\"{24EAA3C1-3DD7-40E0-AEE3-D25C63D8F8B1}\" VendorID=\"V\" VendorProductID=\"P\""
                + " MobilePrivateKey=\"" + SecurityElement.Escape(privateKey) + "\" MobilePublicKey=\"" + SecurityElement.Escape(publicKey) + "\" /></PRODUCTS>");
            string settings = Path.Combine(dir, "settings.xml");
            File.WriteAllText(settings, "<QlmLicense><setting name=\"ProductID\" value=\"7\" /></QlmLicense>");

            Run("/4517", products, "/6323", settings, "/6685", "7", "/6692", "2", "/6388", "1", "/4613", "2");

            string signed = Path.Combine(dir, "settings6857.xml");
            var license = new QlmLicense(true, string.Empty, string.Empty, string.Empty, false);
            license.RsaPublicKey = publicKey;
            Assert.True(license.ValidateSettingsFile(signed, out string error), error);
            string edited = Path.Combine(dir, "edited.xml");
            File.WriteAllText(edited, File.ReadAllText(signed).Replace("value=\"7\"", "value=\"8\""));
            Assert.False(license.ValidateSettingsFile(edited, out error));
            Assert.Equal("<QlmLicense><setting name=\"ProductID\" value=\"7\" /></QlmLicense>", File.ReadAllText(settings));

            // A product the file does not hold: reported, and no copy is made.
            File.Delete(signed);
            Assert.Contains("6656", Run("/4517", products, "/6323", settings, "/6685", "8", "/6692", "2", "/6388", "1"));
            Assert.False(File.Exists(signed));

            // With the byte-order mark asked for (6701), the copy holds one mark and still passes the check.
            Run("/4517", products, "/6323", settings, "/6685", "7", "/6692", "2", "/6388", "1", "/6701", "true");
            Assert.True(license.ValidateSettingsFile(signed, out error), error);
        }

        [Fact]
        public void AFreshKeyVerifiesWhatItSigned()
        {
            var rsa = new IsRSACrypt(string.Empty, 1024);
            string signed = rsa.SignXml("<S QlmProductName=\"Demo\"/>", false, IsRSACrypt.ESignatureAlgorithm.Sha256);
            Assert.True(rsa.VerifyXml(signed));
        }

        [Fact]
        public void MembershipUpdateSavesTheEditedDocumentAndKeepsTheOriginal()
        {
            string dir = NewFolder();
            string source = Path.Combine(dir, "membership.xml");
            string updated = Path.Combine(dir, "membership.new.xml");
            string original = "<membership><m7565 id=\"1\" /><user id=\"2\" /></membership>";
            File.WriteAllText(source, original);

            Signer.GetType("FileSigner").GetMethod("updateMembershipData", BindingFlags.NonPublic | BindingFlags.Static)
                  .Invoke(null, new object[] { source, updated });

            var doc = new XmlDocument();
            doc.Load(updated);
            Assert.Equal("m7565", doc.DocumentElement.LastChild.Name);
            Assert.Equal(original, File.ReadAllText(source));
        }
    }
}
