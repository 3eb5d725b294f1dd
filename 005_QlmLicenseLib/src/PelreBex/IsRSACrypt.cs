/*
 * Wraps an RSA key pair for encrypting text, exporting keys and signing or checking XML. The
 * constructor creates the pair in a CSP provider and copies it into a CNG object. The key setters
 * reload both objects so they stay in step: encryption, key export and verification use the CSP
 * object, while signing uses the CNG one. SignXml and GetSignedXml build an enveloped XML-DSig
 * signature with SHA-1 or SHA-256, and VerifyXml checks a document that holds exactly one
 * Signature element.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.ComponentModel;

namespace PelreBex
{
	public class IsRSACrypt : IDisposable
    {
        const int options = 1;
        const string keyContainerName = "";

        RSACryptoServiceProvider rsaCryptoServiceProvider = null;
        RSACng rsaCNG = null;

        /// <summary>
        /// Estimates the bit strength from the length of the key text. A key of 3000 or more
        /// characters gives 4096, 1501 to 2999 gives 2048, and anything shorter, null or empty
        /// gives 1024; for example, a 1600-character key returns 2048.
        /// </summary>
        public static int GetBitStrengthFromPrivateKey(string prk)
        {
            if (!string.IsNullOrEmpty(prk))
            {
                if (prk.Length >= 3000) return 4096;
                else
                if (prk.Length > 1500) return 2048;
                else
                    return 1024;
            }
            else
                return 1024;
        }

        /// <summary>
        /// publicKeyValue and privateKeyValue are only read by Encrypt, which checks whether either
        /// setter has run.
        /// </summary>
        string publicKeyValue = string.Empty;
        string privateKeyValue = string.Empty;
        int bitStrengthValue = 1024;
        string defaultPublicKey = "YOUR_DEFAULT_PUBLIC_KEY";

        /// <summary>
        /// Builds the pair in the machine key store, under containerName when one is given.
        /// ExportParameters(true) copies the private parameters as well, so the CNG object holds
        /// the same key and its signatures can be checked with the CSP object.
        /// </summary>
        public IsRSACrypt(string containerName,  int bitStrength)
        {
            bitStrengthValue = bitStrength;
            CspParameters parameters = new CspParameters(1);

            if (!string.IsNullOrEmpty(containerName))
            {
                parameters.KeyContainerName = containerName;
            }

            parameters.Flags = CspProviderFlags.UseMachineKeyStore;

            rsaCryptoServiceProvider = new RSACryptoServiceProvider(bitStrength, parameters);
            rsaCNG = new RSACng(bitStrength);
            rsaCNG.ImportParameters(rsaCryptoServiceProvider.ExportParameters(true));
            // With PersistKeyInCsp false, the key is not kept in the named machine container once
            // the provider is released.
            rsaCryptoServiceProvider.PersistKeyInCsp = false;
        }

		public void Dispose()
		{
            // PersistKeyInCsp is cleared again before disposal, in case it was changed after
            // construction.
            if (rsaCryptoServiceProvider != null)
            {
                rsaCryptoServiceProvider.PersistKeyInCsp = false;
                rsaCryptoServiceProvider.Dispose();
            }
            if (rsaCNG != null)
            {
                rsaCNG.Dispose();
            }
		}

        //
        // Set Private and Public Keys in XML format
        //
        public string PublicKey
        {

            // Both providers load the same XML so that signing (CNG) and encrypting or verifying
            // (CSP) use one key. FromXmlString throws on malformed XML, and the field is assigned
            // before that happens.
            set
            {
                publicKeyValue = value;
                rsaCryptoServiceProvider.FromXmlString(value);
                rsaCNG.FromXmlString(value);
            }
        }

        public string PrivateKey
        {
            set
            {

                privateKeyValue = value;
                rsaCryptoServiceProvider.FromXmlString(value);
                rsaCNG.FromXmlString(value);
            }

        }

        /// <summary>
        /// Encodes the text as UTF-8, encrypts it with the CSP key and returns Base64. RSA caps the
        /// input size. With a 1024-bit key that is 117 bytes under PKCS#1 v1.5 (128 − 11) and 86
        /// bytes under OAEP with SHA-1 (128 − 42). Longer text throws.
        /// </summary>
        public string Encrypt(string text, bool useOAEPPadding)
        {
            if (string.IsNullOrEmpty(publicKeyValue) && string.IsNullOrEmpty(privateKeyValue))
            {
                PublicKey = defaultPublicKey;
            }

            byte[] inBytes = Encoding.UTF8.GetBytes(text);
            byte[] outBytes = rsaCryptoServiceProvider.Encrypt(inBytes, useOAEPPadding);
            return Convert.ToBase64String(outBytes);

        }

        /// <summary>
        /// Any exception in these steps is caught and the method returns false, with both outputs
        /// left empty.
        /// </summary>
        public bool GenerateKeysForEncryptionWithPrivateKey(out string privateKey, out string publicKey)
        {
            bool retVal = false;
            privateKey = string.Empty;
            publicKey = string.Empty;
            try
            {
                string s = rsaCryptoServiceProvider.ToXmlString(true);

                string Exponent = rsaCryptoServiceProvider.ToXmlString(false);

                privateKey = string.Format("{{\"key\":\"7f3a34d7-b7ce\", \"PublicKey\": \"{0}\", \"PrivateKey\": \"{1}\"}}", s);

                XmlDocument xd = new XmlDocument();
                xd.LoadXml(s);

                XmlNode nodeModulus = xd.SelectSingleNode("RSAKeyValue/Modulus");
                string Modulus = string.Empty;
                if (nodeModulus != null)
                {
                    Modulus = nodeModulus.InnerText;
                }

                publicKey = Exponent;

                retVal = true;

            }
            catch
            {

            }
            return retVal;
        }

        /// <summary>
        /// The public output is the public-only key XML. The private output is a JSON-style string
        /// that carries the Base64 Modulus and Exponent read from the key XML; a missing node
        /// leaves its value empty. The doubled braces in the format string stand for literal
        /// braces.
        /// </summary>
        public bool GenerateKeysForEncryptionWithPublicKey(out string privateKey, out string publicKey)
        {
            bool retVal = false;
            privateKey = string.Empty;
            publicKey = string.Empty;
            try
            {
                string s = rsaCryptoServiceProvider.ToXmlString(true);
                publicKey = rsaCryptoServiceProvider.ToXmlString(false);

                XmlDocument xd = new XmlDocument();
                xd.LoadXml(s);

                XmlNode nodeModulus = xd.SelectSingleNode("RSAKeyValue/Modulus");
                string Modulus = string.Empty;
                if (nodeModulus != null)
                {
                    Modulus = nodeModulus.InnerText;
                }
                nodeModulus = xd.SelectSingleNode("RSAKeyValue/Exponent");
                string Exponent = string.Empty;
                if (nodeModulus != null)
                {
                    Exponent = nodeModulus.InnerText;
                }

                privateKey = string.Format("{{\"key\":\"7f3a34d7-b7ce\", \"PublicKey\": \"{0}\", \"PrivateKey\": \"{1}\"}}", Modulus, Exponent);

                retVal = true;

            }
            catch
            {

            }
            return retVal;
        }

        /// <summary>
        /// Returns the key as XML, once with private parameters and once public-only. An exception
        /// gives false and empty strings.
        /// </summary>
        public bool GenerateKeys(out string privateKey, out string publicKey)
        {
            bool retVal = false;
            privateKey = string.Empty;
            publicKey = string.Empty;
            try
            {
                privateKey = rsaCryptoServiceProvider.ToXmlString(true);
                publicKey = rsaCryptoServiceProvider.ToXmlString(false);
                retVal = true;
            }
            catch
            {

            }
            return retVal;
        }


        /// <summary>
        /// Loading from a byte stream lets XmlDocument detect the encoding from the bytes and any
        /// declaration. The signature is appended inside the root element, which makes it
        /// enveloped.
        /// </summary>
        public string SignXml(string xmlFragment, bool writeBOM, ESignatureAlgorithm signatureAlgorithm)
        {
            XmlNode node;
            // Create a new XML document.
            XmlDocument xmlDocument = new XmlDocument();

            byte[] inBytes = UTF8Encoding.UTF8.GetBytes(xmlFragment);
            MemoryStream msXml = new MemoryStream(inBytes);
            msXml.Flush();
            msXml.Position = 0;
            xmlDocument.Load(msXml);
            // Sign the XML document.
            SignedXml signedXml = GetSignedXml(xmlDocument, signatureAlgorithm);

            node = signedXml.GetXml();

            // Append the element to the XML document.
            xmlDocument.DocumentElement.AppendChild(xmlDocument.ImportNode(node, true));

            MemoryStream msSigned = new MemoryStream();

            Encoding encoding = (writeBOM ? System.Text.Encoding.UTF8 : new UTF8Encoding(false));
            XmlTextWriter xmlTextWriter = new XmlTextWriter(msSigned, encoding);
            // No indentation is written, so the output does not add whitespace around the signed
            // content.
            xmlTextWriter.Formatting = Formatting.None;
            xmlDocument.WriteTo(xmlTextWriter);
            xmlTextWriter.Flush();

            // When writeBOM is true the writer emits a UTF-8 preamble, and decoding keeps it, so
            // the returned string starts with U+FEFF.
            byte[] bytesSigned = msSigned.ToArray();

            return Encoding.UTF8.GetString(bytesSigned);
        }

        /// <summary>
        /// Zero or several Signature elements throw rather than return false. The check uses the
        /// CSP key, so the public key alone is enough.
        /// </summary>
        public bool VerifyXml(string xmlFragment)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(xmlFragment);
            SignedXml signedXml = new SignedXml(xmlDocument);
            XmlNodeList nodeList = xmlDocument.GetElementsByTagName("Signature");
            if (nodeList.Count <= 0)
            {
                throw new CryptographicException("The file Signature to verify does not contain a signature.");
            }
            if (nodeList.Count >= 2)
            {
                throw new CryptographicException("The document has more than one signature");
            }


            signedXml.LoadXml((XmlElement)nodeList[0]);
            return signedXml.CheckSignature(rsaCryptoServiceProvider);
        }

        /// <summary>
        /// Any value other than Sha256 takes the SHA-1 branch. For SHA-256, the signature
        /// description is registered with CryptoConfig on every call so that SignedXml can resolve
        /// the rsa-sha256 URI.
        /// </summary>
        SignedXml GetSignedXml(XmlDocument xmlDocument,
                               ESignatureAlgorithm signatureAlgorithm)
        {
            SignedXml signedXml = new SignedXml(xmlDocument);


            if (signatureAlgorithm == ESignatureAlgorithm.Sha256)
            {
                CryptoConfig.AddAlgorithm(
                    typeof(RsaPkCs1Sha256SignatureDescription),
                    "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256"
                );
                signedXml.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigExcC14NTransformUrl;
                signedXml.SignedInfo.SignatureMethod = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";
            }
            else
            {
                signedXml.SignedInfo.SignatureMethod = "http://www.w3.org/2000/09/xmldsig#rsa-sha1";
                signedXml.SignedInfo.CanonicalizationMethod = "http://www.w3.org/TR/2001/REC-xml-c14n-20010315";

            }

            // The CNG key must hold private parameters for ComputeSignature to work.
            signedXml.SigningKey = rsaCNG;

            Reference reference = GetReference(signatureAlgorithm);
            signedXml.AddReference(reference);

            signedXml.ComputeSignature();

            return signedXml;
        }

        /// <summary>
        /// An empty Uri references the whole document. The enveloped transform removes the
        /// Signature element from the digest; without it, appending the signature would change the
        /// digested content and verification would fail. The SHA-256 path also applies exclusive
        /// canonicalization, in step with SignedInfo.
        /// </summary>
        static Reference GetReference(ESignatureAlgorithm signatureAlgorithm)
        {
            Reference reference = new Reference();

            reference.Uri = "";
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());

            if (signatureAlgorithm == ESignatureAlgorithm.Sha256)
            {
                reference.AddTransform(new XmlDsigExcC14NTransform(false));
                reference.DigestMethod = "http://www.w3.org/2001/04/xmlenc#sha256";
            }
            else
            {
                reference.DigestMethod = "http://www.w3.org/2000/09/xmldsig#sha1";
            }

            return reference;
        }


        /// <summary>
        /// The Description attributes give display text; the numeric values are 1 and 2.
        /// </summary>
        public enum ESignatureAlgorithm
        {
            [Description("SHA1 Signature")]
            Sha1 = 1,
            [Description("SHA256 Signature")]
            Sha256 = 2,
        }

    }

    /// <summary>
    /// StringWriter reports UTF-16 by default, so an XmlWriter over it would declare
    /// encoding="utf-16". Overriding Encoding makes the declaration read UTF-8, while the text is
    /// still held in the StringBuilder.
    /// </summary>
    public class StringWriterUtf8 : System.IO.StringWriter
    {
        public StringWriterUtf8(System.Text.StringBuilder sb)
            : base(sb)
        {
        }
        public override Encoding Encoding
        {
            get { return Encoding.UTF8; }
        }
    }
}
