using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Security;
using System.Text;
using QlmLicenseLib;

namespace Qlm.Tests.Cli
{
    /// <summary>
    /// A test product: its own RSA key pair and a settings XML signed with it by the library's own
    /// signing code (RsaSigner). The fields the library protects (EQlm...) are written as plain text:
    /// the library's key for them (LocaleEncodingProvider) does not decrypt in this repository, so
    /// neither the library nor a test can protect or read them.
    /// </summary>
    internal sealed class TestProduct
    {
        public string PrivateKeyXml { get; }
        public string PublicKeyXml { get; }

        public TestProduct()
        {
            using RSA rsa = RSA.Create(1024);
            PrivateKeyXml = rsa.ToXmlString(true);
            PublicKeyXml = rsa.ToXmlString(false);
        }

        /// <summary>Writes the signed settings file of the product and returns its path.</summary>
        public string WriteSettings(string webServiceUrl, string licenseBinding = "ComputerName")
        {
            string Protect(string value) => value;

            string xml =
                "<QlmLicense xmlns=\"urn:qlm-test-product\" QlmProductName=\"TestProduct\">" +
                "<EQlmProductID>" + Protect("1") + "</EQlmProductID>" +
                "<QlmMajorVersion>1</QlmMajorVersion><QlmMinorVersion>0</QlmMinorVersion>" +
                "<EQlmGUID>" + Protect("{4F8D2D52-6F0C-4C62-9C2B-1E2A3B4C5D6E}") + "</EQlmGUID>" +
                "<EQlmEncryptionKey>" + Protect("test-product-key") + "</EQlmEncryptionKey>" +
                "<QlmRSAPublicKey>" + SecurityElement.Escape(PublicKeyXml) + "</QlmRSAPublicKey>" +
                "<QlmLicenseBinding>" + licenseBinding + "</QlmLicenseBinding>" +
                "<QlmWebServiceUrl>" + webServiceUrl + "</QlmWebServiceUrl>" +
                "<QlmValidateCertificate>False</QlmValidateCertificate>" +
                "</QlmLicense>";

            string signed;
            using (var signer = new RsaSigner(RsaSigner.KeySizeFor(PrivateKeyXml)))
            {
                signer.KeyXml = PrivateKeyXml;
                signed = signer.SignXml(xml, false);
            }

            string path = Path.Combine(Path.GetTempPath(), "qlm-test-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(path, signed, new UTF8Encoding(false));
            return path;
        }
    }

    /// <summary>Runs QlmCli's own Main (class LicenseActivator) and collects its exit code and output.</summary>
    internal static class QlmCliRunner
    {
        public static (int ExitCode, string Out, string Err) Run(params string[] args)
        {
            MethodInfo main = Assembly.Load("QlmCli").GetType("LicenseActivator")
                .GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            TextWriter oldOut = Console.Out, oldErr = Console.Error;
            var stdout = new StringWriter();
            var stderr = new StringWriter();
            try
            {
                Console.SetOut(stdout);
                Console.SetError(stderr);
                int code = (int)main.Invoke(null, new object[] { args });
                return (code, stdout.ToString(), stderr.ToString());
            }
            finally
            {
                Console.SetOut(oldOut);
                Console.SetError(oldErr);
            }
        }
    }
}
