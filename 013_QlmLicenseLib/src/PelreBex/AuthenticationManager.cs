/*
 * Wraps one RSA key pair held in two objects, an RSACryptoServiceProvider and an RSACng. The
 * constructor and both key setters keep the two objects holding the same key. Encryption,
 * verification and key export go through the provider object, while XML signing goes through the
 * CNG object. That split is why the two must stay in sync: XML signed by an instance verifies with
 * that same instance. StringWriterUtf8 is a StringWriter that reports UTF-8 as its encoding
 * instead of UTF-16.
 */
using System.Text;
using System.Security.Cryptography;
using Microsoft.Win32;
using IsolatedStorage;
using System;
using System.ComponentModel;
using System.Security.Principal;
using System.IO;
using System.ServiceProcess;
using GUIUtils;
using System.Data;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Linq;
using QlmLicenseLib;
using QlmLicenseLib.CommandLine;
using WsIdentity = QlmLicenseLib.EntitlementWebService.Identity;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;
using System.Net.Http.Headers;
using System.Net.Http;
namespace PelreBex {
    public partial class IsRSACrypt : System.IDisposable {
        private const int rsaProviderType = 1;
        private const string defaultContainerName = "";

        private RSACryptoServiceProvider _rsaProvider;
        /// <summary>
        /// Used only as the signing key in CreateSignedXml, while every other operation uses
        /// _rsaProvider.
        /// </summary>
        private System.Security.Cryptography.RSACng _rsaCng;

        /* -----------------------------------------------------------------------------------------
         * Estimate the RSA key size from the length of the private key.
         * -----------------------------------------------------------------------------------------*/
        public static int GetBitStrengthFromPrivateKey(string prk) {
            // Null, empty or whitespace-only input gets the 1024 default rather than an exception.
            if (string.IsNullOrWhiteSpace(prk)) {
                return 1024;
            }

            // The thresholds use string length only; for example, a length of 1600 gives 2048,
            // exactly 1500 gives 1024 because the test is strict, and 3000 gives 4096.
            if (prk.Length >= 3000) {
                return 4096;
            } else if (prk.Length > 1500) {
                return 2048;
            } else {
                return 1024;
            }
        }

        /// <summary>
        /// Stays empty until the PublicKey setter runs; Encrypt uses that emptiness to decide
        /// whether to call InitializeContainer first.
        /// </summary>
        private string publicKey = string.Empty;
        private string privateKey = string.Empty;
        private int bitStrength = 1024;

        private string defaultContainer = "10D7CA065FDD48FDA3C5FA4164A8B9DF";

        public IsRSACrypt(string containerName, int bitStrength) {
            this.bitStrength = bitStrength;
            CspParameters parameters = new CspParameters(rsaProviderType);

            if (string.IsNullOrWhiteSpace(containerName) == false) {
                parameters.KeyContainerName = containerName;
            }

            parameters.Flags = CspProviderFlags.UseMachineKeyStore;

            // Passing null parameters makes the provider generate a fresh key pair of bitStrength
            // bits, and turning off PersistKeyInCsp keeps that key out of the machine key store.
            _rsaProvider = new RSACryptoServiceProvider(bitStrength, null);
            _rsaProvider.PersistKeyInCsp = false;
            _rsaCng = new RSACng(bitStrength);
            // Copies the full private key from the provider into the CNG object, so both hold the
            // same pair until a key setter replaces it.
            _rsaCng.ImportParameters(_rsaProvider.ExportParameters(true));
        }

        public void Dispose() {
            if (_rsaProvider != null) {
                // Reset before disposal so disposing never leaves the key persisted in a CSP
                // container.
                _rsaProvider.PersistKeyInCsp = false;
                _rsaProvider.Dispose();
            }
            if (_rsaCng != null) {
                _rsaCng.Dispose();
            }
        }

        public string PublicKey {
            set {
                this.publicKey = value;
                // FromXmlString throws on malformed key XML. Because the field is assigned first,
                // a failure leaves the field set while the key objects may differ.
                _rsaProvider.FromXmlString(value);
                _rsaCng.FromXmlString(value);
            }
        }

        public string PrivateKey {
            set {
                this.privateKey = value;
                // Only the PublicKey setter fills the field that Encrypt checks, so setting just a
                // private key still leads Encrypt to call InitializeContainer.
                _rsaProvider.FromXmlString(value);
                _rsaCng.FromXmlString(value);
            }
        }

        /* -----------------------------------------------------------------------------------------
         * Encrypt the specified text. If no public key was set, the default container
         * is initialized first.
         * -----------------------------------------------------------------------------------------*/
        public string Encrypt(string text, bool useOAEPPadding) {
            if (string.IsNullOrWhiteSpace(this.publicKey)) {
                InitializeContainer(defaultContainer);
            }

            UTF8Encoding encoder = new UTF8Encoding();
            // RSA caps the plaintext size; with a 1024-bit key, OAEP (SHA-1) allows at most 86
            // bytes and PKCS#1 v1.5 allows 117. Longer UTF-8 input makes Encrypt throw a
            // CryptographicException.
            byte[] bytesToEncrypt = encoder.GetBytes(text);

            byte[] encryptedBytes = _rsaProvider.Encrypt(bytesToEncrypt, useOAEPPadding);

            return Convert.ToBase64String(encryptedBytes);
        }

        /* -----------------------------------------------------------------------------------------
         * Generate unencrypted keypair for subject creation or internal use
         * -----------------------------------------------------------------------------------------*/
        public bool GenerateKeysForEncryptionWithPrivateKey(out string privateKey, out string publicKey) {
            bool success = false;
            privateKey = string.Empty;
            publicKey = string.Empty;

            try {
                // ToXmlString(true) includes the private parameters, while false exports only
                // modulus and exponent.
                string rsaPrivateKey = _rsaProvider.ToXmlString(true);
                string rsaPublicKey = _rsaProvider.ToXmlString(false);
                privateKey = string.Format("{0}", rsaPrivateKey);
                XmlDocument keyDocument = new XmlDocument();
                keyDocument.LoadXml(rsaPrivateKey);

                XmlNode privateElement = keyDocument.SelectSingleNode("//DSAKeyValue/P");
                var p = string.Empty;
                if (privateElement != null) {
                    p = XmlUtils.DoubleText(privateElement);
                }

                publicKey = rsaPublicKey;
                success = true;
            } catch {}

            return success;
        }

        /* -----------------------------------------------------------------------------------------
         * Generate unencrypted keypair for subject creation or internal use
         * -----------------------------------------------------------------------------------------*/
        public bool GenerateKeysForEncryptionWithPublicKey(out string privateKey, out string publicKey) {
            bool success = false;
            privateKey = string.Empty;
            publicKey = string.Empty;

            try {
                string rsaPrivateKey = _rsaProvider.ToXmlString(true);
                publicKey = _rsaProvider.ToXmlString(false);
                XmlDocument keyDocument = new XmlDocument();
                keyDocument.LoadXml(rsaPrivateKey);

                XmlNode modulusElement = keyDocument.SelectSingleNode("//RSAKeyValue/Modulus");
                var modulus = string.Empty;
                if (modulusElement != null) {
                    modulus = XmlUtils.DoubleText(modulusElement);
                }

                XmlNode exponentElement = keyDocument.SelectSingleNode("//RSAKeyValue/Exponent");
                var exponent = string.Empty;
                if (exponentElement != null) {
                    exponent = XmlUtils.DoubleText(exponentElement);
                }

                // The privateKey output is the DoubleText result of Modulus followed by that of
                // Exponent; a missing node contributes an empty string.
                privateKey = string.Format("{0}{1}", modulus, exponent);
                success = true;
            } catch {}

            return success;
        }

        /* -----------------------------------------------------------------------------------------
         * Generate unencrypted keypair for subject creation or internal use
         * -----------------------------------------------------------------------------------------*/
        public bool GenerateKeys(out string privateKey, out string publicKey) {
            bool success = false;
            privateKey = string.Empty;
            publicKey = string.Empty;

            try {
                // Nothing new is generated here; the method exports whichever key pair the
                // provider currently holds. If the second export throws, privateKey is already
                // filled even though the method returns false.
                privateKey = _rsaProvider.ToXmlString(true);
                publicKey = _rsaProvider.ToXmlString(false);
                success = true;
            } catch {}

            return success;
        }

        /// <summary>
        /// Only Sha256 is tested explicitly in CreateSignedXml and CreateReference, so Sha1 and any
        /// other cast value take the SHA-1 branches.
        /// </summary>
        public enum ESignatureAlgorithm {
            [Description("SHA1 Signature")]
            Sha1 = 1,

            [Description("SHA256 Signature")]
            Sha256 = 2
        }

        /* -----------------------------------------------------------------------------------------
         * Sign XML fragment with RSA using the given signature algorithm.
         * -----------------------------------------------------------------------------------------*/
        public string SignXml(string xmlFragment, bool writeBOM, ESignatureAlgorithm signatureAlgorithm) {
            XmlDocument xDoc = new XmlDocument();

            // Load the passed XML fragment.
            MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(xmlFragment));
            ms.Flush();
            // XmlDocument.Load on a stream detects the encoding from the bytes, so the stream must
            // be read from its start.
            ms.Position = 0;
            xDoc.Load(ms);

            // Create and sign a SignedXml object and return the electronic signature into a XmlElement object.
            XmlElement xmlDigitalSignature = CreateSignedXml(xDoc, signatureAlgorithm).GetXml();

            // Append the element to the XML document.
            xDoc.DocumentElement.AppendChild(xDoc.ImportNode(xmlDigitalSignature, true));

            var encoding = new UTF8Encoding(writeBOM);
            var ms2 = new MemoryStream();
            var textWriter = new XmlTextWriter(ms2, encoding);
            // No indentation is added, so the serialized text keeps the whitespace exactly as it
            // was when the digest was computed.
            textWriter.Formatting = Formatting.None;

            xDoc.WriteTo(textWriter);
            textWriter.Flush();
            var buffer = ms2.ToArray();

            // When writeBOM is true, the BOM bytes decode into a leading U+FEFF character in the
            // returned string.
            return Encoding.UTF8.GetString(buffer);
        }

        /* -----------------------------------------------------------------------------------------
         * Validate the XML with the signature contained within the document
         * -----------------------------------------------------------------------------------------*/
        public bool VerifyXml(string xmlFragment) {
            // Load the XML fragment into the XMLDocument
            var xDoc = new XmlDocument();
            // LoadXml throws on malformed input before any signature check runs.
            xDoc.LoadXml(xmlFragment);

            // Create a new SignedXml object and pass it the XML document class.
            SignedXml signedXml = new SignedXml(xDoc);

            // Find the "Signature" node and create a new XmlNodeList object.
            XmlNodeList nodeList = xDoc.GetElementsByTagName("Signature");

            // Throw an exception if no signature was found.
            if (nodeList.Count <= 0) {
                // A missing or duplicated Signature element raises an exception instead of
                // returning false, so callers must handle both outcomes.
                throw new CryptographicException("Verification failed: No Signature was found in the document.");
            }

            // Throw an exception if more than one signature was found.
            if (nodeList.Count >= 2) {
                throw new CryptographicException("Verification failed: More that one signature was found for the document.");
            }

            // Load the first <signature> node.
            signedXml.LoadXml((XmlElement)nodeList[0]);

            // Check the signature and return the result.
            return signedXml.CheckSignature(_rsaProvider);
        }

        private SignedXml CreateSignedXml(XmlDocument xDoc, ESignatureAlgorithm signatureAlgorithm) {
            // Create a SignedXml object.
            SignedXml signedXml = new SignedXml(xDoc);

            if (signatureAlgorithm == ESignatureAlgorithm.Sha256) {
                // The registration is process-wide and is repeated on every SHA-256 signing call.
                CryptoConfig.AddAlgorithm(typeof(RsaPkCs1Sha256SignatureDescription), "http://www.w3.org/2000/09/xmldsig#rsa-sha256");
                signedXml.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigExcC14NTransformUrl;
                signedXml.SignedInfo.SignatureMethod = "http://www.w3.org/2000/09/xmldsig#rsa-sha256";
            } else {
                signedXml.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA1Url;
                signedXml.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigCanonicalizationUrl;
            }

            // Create a reference to be signed.
            signedXml.AddReference(CreateReference(signatureAlgorithm));

            // Add the key to the SignedXml document.
            signedXml.SigningKey = _rsaCng;
            // Signing uses the CNG key; a key set later through the setters also reaches this
            // object, so the signature matches the key that VerifyXml checks with.
            signedXml.ComputeSignature();

            return signedXml;
        }

        private static Reference CreateReference(ESignatureAlgorithm signatureAlgorithm) {
            // Create a reference to be signed.
            Reference reference = new Reference();
            // An empty URI references the whole containing document.
            reference.Uri = "";

            // Add an enveloped transformation to the reference.
            XmlDsigEnvelopedSignatureTransform env = new XmlDsigEnvelopedSignatureTransform();
            // The enveloped transform removes the Signature element from the digested content, so
            // appending the signature afterwards in SignXml does not invalidate it.
            reference.AddTransform(env);

            if (signatureAlgorithm == ESignatureAlgorithm.Sha256) {
                // Exclusive canonicalization is applied to the reference here, matching the
                // SignedInfo canonicalization chosen for SHA-256 in CreateSignedXml.
                reference.AddTransform(new XmlDsigExcC14NTransform());
                reference.DigestMethod = SignedXml.XmlDsigSHA256Url;
            } else {
                reference.DigestMethod = SignedXml.XmlDsigSHA1Url;
            }

            return reference;
        }
    }

    public class StringWriterUtf8 : StringWriter {
        // Only the construct is used from here.
        public StringWriterUtf8(StringBuilder sb) : base(sb) {
        }
        // We override Encoding member and return
        // what we need, in this case UTF8 encoding.
        public override Encoding Encoding {
            get {
                // A plain StringWriter reports UTF-16, which an XmlWriter would copy into the XML
                // declaration; returning UTF-8 makes that declaration say utf-8 instead.
                return Encoding.UTF8;
            }
        }
    }
}
