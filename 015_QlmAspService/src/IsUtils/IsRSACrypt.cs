/*
 * Holds one RSA key pair in two providers, a CryptoAPI provider and a CNG provider, and uses it to
 * encrypt text, export keys as XML and sign or verify whole XML documents. The constructor creates
 * or opens the CryptoAPI key and copies it into the CNG provider. The key setters load the same
 * XML into both, so the two stay matched. Encryption, key export and verification use the
 * CryptoAPI provider, while signing uses the CNG one. StringWriterUtf8 is a StringWriter that
 * reports UTF-8 without a byte order mark.
 */
using System;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using System.IO;

namespace IsUtils
{
    public class IsRSACrypt : IDisposable
    {
        #region Private State
        /// <summary>
        /// KeyContainerPermission flag value the create the key container with.
        /// Use None for no special permissions.
        /// Use UseNonExportableKey + UseExistingKey to prohibit exporting of the private key
        /// </summary>
        private const int CspProvFlags = (int)CspProviderFlags.UseMachineKeyStore;

        /// <summary>
        /// CryptoAPI side of the key, used by Encrypt, the XML export methods and VerifyXml.
        /// </summary>
        private RSACryptoServiceProvider RsaKey;
        private const string KEYCONTAINERNAME = "QLM_RSAKEYS";

        /// <summary>
        /// Filled only by the key setters; Encrypt checks both for emptiness to tell whether any
        /// key was assigned after construction.
        /// </summary>
        private string fPublicKeyXml = string.Empty;
        private string fPrivateKeyXml = string.Empty;

        private int fBitStrength = 1024;

        /// <summary>
        /// Key XML read from the resource table when the object is built; Encrypt loads it as the
        /// public key when neither setter has run.
        /// </summary>
        private readonly string privateKeyResponseData = ResourceStrings.GetMessage(25719);
        /// <summary>
        /// CNG copy of the same key, used only as the signing key in CreateSignedXml.
        /// </summary>
        private RSACng RsaCng;
        #endregion

        #region Constructor

        /// <summary>
        /// Opens the crypto service provider and the CNG provider with the given bit strength.
        /// </summary>
        /// <param name="containerName">The name of the container</param>
        /// <param name="bitStrength">Bitstrength - 1024,2048,4096</param>
        public IsRSACrypt(string containerName, int bitStrength)
        {
            fBitStrength = bitStrength;
            // Provider type 1 selects the full RSA provider; the flags place the container in the
            // machine key store.
            CspParameters csp = new CspParameters(1)
            {
                Flags = (CspProviderFlags)CspProvFlags
            };
            // With no name given, the container name is left unset and the provider picks its own
            // container.
            if (!string.IsNullOrEmpty(containerName))
                csp.KeyContainerName = containerName;

            // An existing named container supplies its stored key; otherwise a new pair of
            // bitStrength bits is generated.
            RsaKey = new RSACryptoServiceProvider(bitStrength, csp);
            RsaCng = new RSACng(bitStrength);
            // Exports including private parameters so the CNG provider gets the full pair; this
            // throws if the key cannot be exported.
            RsaCng.ImportParameters(RsaKey.ExportParameters(true));
            // With persistence off, the key is removed from its container when the provider is
            // disposed.
            RsaKey.PersistKeyInCsp = false;
        }

        /// <summary>
        /// Guesses key size from the length of the private key XML; for example length 1600 gives
        /// 2048, 3000 or more gives 4096, and null, empty or up to 1500 gives 1024.
        /// </summary>
        public static int GetBitStrengthFromPrivateKey(string prk)
        {
            if (string.IsNullOrEmpty(prk))
                return 1024;
            if (prk.Length >= 3000) return 4096;
            if (prk.Length > 1500) return 2048;
            return 1024;
        }
        #endregion Constructor

        #region IDisposable Members

        /// <summary>
        /// Make sure the key is not persisted in the crypto service provider.
        /// </summary>
        public void Dispose()
        {
            if (RsaKey != null)
            {
                // Set again before disposal so the container key is deleted rather than kept.
                RsaKey.PersistKeyInCsp = false;
                RsaKey.Dispose();
            }
            if (RsaCng != null)
                RsaCng.Dispose();
        }
        #endregion

        #region Public members


        /// <summary>
        /// Set the PublicKey Xml.
        /// 
        /// Note - you can only encrypt with the public key
        /// The public key only has the modulus and exponent properties present
        /// </summary>
        public string PublicKey
        {
            set
            {
                // The field is stored before parsing, so it keeps the new value even if
                // FromXmlString throws on malformed XML; the property has no getter.
                fPublicKeyXml = value;
                RsaKey.FromXmlString(value);
                RsaCng.FromXmlString(value);
            }
        }

        /// <summary>
        /// Set the PrivateKey Xml.
        /// 
        /// Note - you can decrypt only with the private key
        /// The private key has the modulus and exponent, p,q,inverseQ,dp,dq and d properties present in Xml
        /// </summary>
        public string PrivateKey
        {
            set
            {
                fPrivateKeyXml = value;
                RsaKey.FromXmlString(value);
                RsaCng.FromXmlString(value);
            }
        }
        #endregion

        #region Encryption/Decryption


        #region Encryption
        public string Encrypt(string text, bool useOAEPPadding)
        {
            // Keys that came only from the constructor do not count here, so an object never given
            // a key through the setters encrypts with the resource key instead.
            if (string.IsNullOrEmpty(fPublicKeyXml) && string.IsNullOrEmpty(fPrivateKeyXml))
            {
                PublicKey = privateKeyResponseData;
            }

            // Plaintext is limited by key size: with a 1024-bit key (128 bytes), PKCS#1 v1.5
            // allows 128 - 11 = 117 bytes and SHA-1 OAEP allows 128 - 42 = 86 bytes of UTF-8.
            // Longer input throws.
            byte[] encryptedBytes = RsaKey.Encrypt((new UTF8Encoding()).GetBytes(text), useOAEPPadding);
            return Convert.ToBase64String(encryptedBytes);
        }

        #endregion


        #endregion

        #region Helper Methods

        /// <summary>
        /// Returns a RSA key for encryption purposes. Will not generate a new RSA key pair.
        /// </summary>
        /// <param name="privateKey">The private RSA key.</param>
        /// <param name="publicKey">The public RSA key.</param>
        /// <returns></returns>
        public bool GenerateKeysForEncryptionWithPrivateKey(out string privateKey, out string publicKey)
        {
            // Exports the current key without generating one. Any exception returns false, but an
            // out value assigned before the failure keeps its content.
            bool success = false;
            privateKey = String.Empty;
            publicKey = String.Empty;
            try
            {
                string privateKeyTemp = RsaKey.ToXmlString(true);
                string publicKeyTemp = RsaKey.ToXmlString(false);
                // Inserts the full private key XML as argument {0} of a resource format string.
                privateKey = string.Format(ResourceStrings.GetMessage(27108), privateKeyTemp);
                XmlDocument xmlPrivKeys = new XmlDocument();
                xmlPrivKeys.LoadXml(privateKeyTemp);
                XmlNode modNode = xmlPrivKeys.SelectSingleNode(ResourceStrings.GetMessage(26158));
                string modImageKey = string.Empty;
                if (modNode != null) modImageKey = modNode.InnerText;
                publicKey = publicKeyTemp;
                success = true;
            }
            catch { }

            return success;
        }

        /// <summary>
        /// Returns a RSA public key for encryption purposes
        /// </summary>
        /// <param name="privateKey">The private RSA key.</param>
        /// <param name="publicKey">The public RSA key.</param>
        /// <returns></returns>
        public bool GenerateKeysForEncryptionWithPublicKey(out string privateKey, out string publicKey)
        {
            bool success = false;
            privateKey = String.Empty;
            publicKey = String.Empty;
            try
            {
                string privateKeyTemp = RsaKey.ToXmlString(true);
                // The public key is assigned before parsing, so a later failure returns false with
                // publicKey already filled.
                publicKey = RsaKey.ToXmlString(false);

                XmlDocument xmlPrivKeys = new XmlDocument();
                xmlPrivKeys.LoadXml(privateKeyTemp);
                XmlNode modNode = xmlPrivKeys.SelectSingleNode(ResourceStrings.GetMessage(27299));
                string modImageKey = string.Empty;
                // A missing node leaves its value empty, and the empty string still goes into the
                // format.
                if (modNode != null) modImageKey = modNode.InnerText;
                modNode = xmlPrivKeys.SelectSingleNode(ResourceStrings.GetMessage(27353));
                string exImageKey = string.Empty;
                if (modNode != null) exImageKey = modNode.InnerText;
                // The "private" output is built from two selected node texts, passed as {0} and
                // {1}, not from the full private XML.
                privateKey = string.Format(ResourceStrings.GetMessage(27351), modImageKey, exImageKey);
                success = true;
            }
            catch { }

            return success;
        }

        /// <summary>
        /// Generates a new RSA key pair.
        /// </summary>
        /// <param name="privateKey">The private RSA key.</param>
        /// <param name="publicKey">The public RSA key.</param>
        /// <returns></returns>
        public bool GenerateKeys(out string privateKey, out string publicKey)
        {
            bool success = false;
            privateKey = string.Empty;
            publicKey = string.Empty;
            try
            {
                // Returns the pair currently in RsaKey, created by the constructor or replaced by
                // the last setter; nothing new is generated here.
                privateKey = RsaKey.ToXmlString(true);
                publicKey = RsaKey.ToXmlString(false);
                success = true;
            }
            catch { }

            return success;
        }
        #endregion

        #region Signature/Verification

        /// <summary>
        /// Numbering starts at 1, so default(ESignatureAlgorithm) is 0 and matches no member;
        /// CreateSignedXml and GetReferenceType treat every non-Sha256 value the same way as Sha1.
        /// </summary>
        public enum ESignatureAlgorithm
        {
            [ Description("SHA1 Signature")]Sha1=1,
            [ Description("SHA256 Signature")]Sha256
        }

        public string SignXml(string xmlFragment, bool writeBOM, ESignatureAlgorithm signatureAlgorithm)
        {
            XmlDocument aDoc = new XmlDocument();

            UTF8Encoding utf8 = new UTF8Encoding(false);

            MemoryStream fp = new MemoryStream(utf8.GetBytes(xmlFragment));
            fp.Flush();
            fp.Seek(0, 0);
            // Parsing from UTF-8 bytes with no BOM; any encoding named in the fragment's
            // declaration is read from the stream.
            aDoc.Load(fp);

            SignedXml signedXml = CreateSignedXml(aDoc, signatureAlgorithm);
            XmlElement signatureElement = signedXml.GetXml();
            // GetXml returns an element owned by another document, so it is imported before being
            // appended as the root's last child. The enveloped transform drops it again when the
            // digest is checked.
            aDoc.DocumentElement.AppendChild(aDoc.ImportNode(signatureElement, true));

            // When writeBOM is true the writer emits a preamble, and GetString keeps it, so the
            // returned string then starts with U+FEFF.
            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding(writeBOM);

            MemoryStream ms = new MemoryStream();
            XmlTextWriter xw = new XmlTextWriter(ms, encoding)
            {
                Formatting = Formatting.None
            };
            aDoc.WriteTo(xw);
            // Without this flush, buffered output would be missing from the array.
            xw.Flush();

            var encXml = ms.ToArray();

            return utf8.GetString(encXml);
        }
        /// <summary>
        /// Needs exactly one element with the resource tag name; zero or two or more throw
        /// CryptographicException instead of returning false.
        /// </summary>
        public bool VerifyXml(string xmlFragment)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlFragment);

            SignedXml signedXml = new SignedXml(doc);
            XmlNodeList nodeList = doc.GetElementsByTagName(ResourceStrings.GetMessage(27426));

            if (nodeList.Count <= 0)
                throw new CryptographicException(ResourceStrings.GetMessage(5123));

            if (nodeList.Count >= 2)
                throw new CryptographicException(ResourceStrings.GetMessage(4972));

            signedXml.LoadXml((XmlElement)nodeList[0]);

            // Checks both the reference digest and the signature value with RsaKey; public key
            // parameters are enough.
            return signedXml.CheckSignature(RsaKey);
        }

        /// <summary>
        /// An empty Uri references the whole document, and the enveloped transform excludes the
        /// signature element from the digest. For Sha256, exclusive canonicalization is added
        /// before the digest.
        /// </summary>
        private static Reference GetReferenceType(ESignatureAlgorithm signatureAlgorithm)
        {
            Reference reference = new Reference();

            reference.Uri = "";

            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());

            if (signatureAlgorithm == ESignatureAlgorithm.Sha256)
            {
                reference.AddTransform(new XmlDsigExcC14NTransform());
                reference.DigestMethod = ResourceStrings.GetMessage(7812);
            }
            else
            {
                reference.DigestMethod = ResourceStrings.GetMessage(7856);
            }

            return reference;
        }
        private SignedXml CreateSignedXml(XmlDocument xmlDoc, ESignatureAlgorithm signatureAlgorithm)
        {
            SignedXml signedXml = new SignedXml(xmlDoc);

            if (signatureAlgorithm == ESignatureAlgorithm.Sha256)
            {
                // Registers the signature description under the SHA-256 method identifier on every
                // call, so SignedXml can resolve that method while signing.
                CryptoConfig.AddAlgorithm(typeof(RsaPkCs1Sha256SignatureDescription), new[] { ResourceStrings.GetMessage(5086) });
                signedXml.SignedInfo.CanonicalizationMethod = ResourceStrings.GetMessage(7216);
                signedXml.SignedInfo.SignatureMethod = ResourceStrings.GetMessage(5086);
            }
            else
            {
                signedXml.SignedInfo.CanonicalizationMethod = ResourceStrings.GetMessage(7346);
                signedXml.SignedInfo.SignatureMethod = ResourceStrings.GetMessage(7739);
            }

            signedXml.AddReference(GetReferenceType(signatureAlgorithm));
            // Signing needs the private part, so RsaCng must hold a full pair, as the constructor
            // or PrivateKey setter provides.
            signedXml.SigningKey = RsaCng;
            // Must run before the caller asks for GetXml; it fills the SignedInfo digests and the
            // signature value.
            signedXml.ComputeSignature();
            return signedXml;
        }
        #endregion

    }

    /// <summary>
    /// 
    /// Summary description for StringWriterUtf8
    /// 
    /// </summary>
    public class StringWriterUtf8 : StringWriter
    {
        public StringWriterUtf8(StringBuilder sb) : base(sb)
        {
        }
        /// <summary>
        /// Writers that read this property, such as an XmlWriter writing a declaration, see UTF-8
        /// instead of UTF-16. A new no-BOM encoding is returned on each read.
        /// </summary>
        public override Encoding Encoding
        {
            get
            {
                return new UTF8Encoding(false);
            }
        }
    }
}
