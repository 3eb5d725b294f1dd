using System;
using System.IO;
using System.Text;
using System.Xml;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;


using IsUtils;

namespace IsUtils
{
    /// <summary>
    /// Holds two RSA objects: the CSP key does encryption, key export and verification, while the
    /// CNG key alone does signing, so both must hold the same key material.
    /// </summary>
    public class IsRSACrypt : IDisposable
    {
        public enum ESignatureAlgorithm
        {
            [Description("SHA1 Signature")]
            Sha1 = 1,
            [Description("SHA256 Signature")]
            Sha256 = 2
        }
        const int LATEST_PROVIDER_TYPE = 1;

        /// <summary>
        /// Estimates the key size from the length of the XML private key string, with 3000+
        /// characters giving 4096, over 1500 giving 2048, and anything shorter, null or empty
        /// giving 1024.
        /// </summary>
        public static int GetBitStrengthFromPrivateKey(string prk)
        {
            if (string.IsNullOrEmpty(prk))
                return 1024;

            if (prk.Length >= 3000)
                return 4096;
            if (prk.Length > 1500)
                return 2048;
            return 1024;
        }

        // Fields
        RSACryptoServiceProvider m_rsaKey;
        RSACng m_rsaKeyCng;
        string m_publicKey       = String.Empty;
        string m_prk             = String.Empty;
        int    m_iBitStrength    = 1024;
        string m_tempKeyForLader = StringTable.GetResourceString(112642);

        /// <summary>
        /// Write-only, and the key is loaded into both RSA objects so that encryption and signing
        /// agree. Malformed XML throws from FromXmlString after the field has already been set.
        /// </summary>
        public string PublicKey
        {
            set
            {
                m_publicKey = value;

                if (m_rsaKey != null)
                    m_rsaKey.FromXmlString(value);

                if (m_rsaKeyCng != null)
                    m_rsaKeyCng.FromXmlString(value);
            }
        }

        /// <summary>
        /// Loads the XML into both RSA objects the same way PublicKey does, so the private key also
        /// replaces the public key used by Encrypt.
        /// </summary>
        public string PrivateKey
        {
            set
            {
                m_prk = value;

                if (m_rsaKey != null)
                    m_rsaKey.FromXmlString(value);

                if (m_rsaKeyCng != null)
                    m_rsaKeyCng.FromXmlString(value);
            }
        }

        // Constructor
        public IsRSACrypt(string containerName, int bitStrength)
        {
            m_iBitStrength = bitStrength;

            // These parameters are built but never passed to either RSA constructor, so the
            // container name and the machine key store flag have no effect.
            var cp = new CspParameters(1); // PROV_RSA_FULL

            if (!string.IsNullOrEmpty(containerName))
                cp.KeyContainerName = containerName;

            cp.Flags = CspProviderFlags.UseMachineKeyStore;

            // The CSP object generates a fresh key of bitStrength bits, and the CNG object is
            // given the same key so that both hold the same key material.
            m_rsaKey = new RSACryptoServiceProvider(bitStrength, null);
            m_rsaKeyCng = new RSACng(bitStrength);
            m_rsaKeyCng.ImportParameters(m_rsaKey.ExportParameters(true));
            m_rsaKey.PersistKeyInCsp = false;
        }

        /// <summary>
        /// Clears key persistence and disposes both RSA objects.
        /// </summary>
        public void Dispose()
        {
            if (m_rsaKey != null)
            {
                m_rsaKey.PersistKeyInCsp = false;
                m_rsaKey.Dispose();
            }

            m_rsaKeyCng?.Dispose();
        }

#region Encrypt/Decrypt with RSA public key

        /// <summary>
        /// Encrypts the ASCII bytes of text, so any non-ASCII character turns into '?'. The result
        /// is uppercase hex, two characters per ciphertext byte; for example, a 1024-bit key gives
        /// 256 characters.
        /// </summary>
        public string Encrypt(string text, bool useOAEPPadding)
        {
            // With no public or private key set, a built-in key is loaded first, which also
            // replaces the key in both RSA objects.
            if (string.IsNullOrEmpty(m_publicKey) && string.IsNullOrEmpty(m_prk))
                PublicKey = m_tempKeyForLader;

            var encryptedData = m_rsaKey.Encrypt(Encoding.ASCII.GetBytes(text), useOAEPPadding);
            return Convert.ToHexString(encryptedData);
        }
#endregion

#region Encrypt/Decrypt with Rijndael\RSA encrypted key pair

        /// <summary>
        /// Generate a private key and a public key for encryption with the private key
        /// </summary>
        public bool GenerateKeysForEncryptionWithPrivateKey(out string privateKey, out string publicKey)
        {
            string rsaPublicKey  = string.Empty;
            privateKey           = String.Empty;
            publicKey            = String.Empty;
            bool bRet            = false;

            try
            {
                // Exporting with true requires the private key to be present, otherwise this
                // throws and the method returns false.
                string rsaPrivateKey = m_rsaKey.ToXmlString(true);

                rsaPublicKey = m_rsaKey.ToXmlString(false);

                // Wraps the private key XML inside a template from the string table.
                privateKey = string.Format(StringTable.GetResourceString(106593), rsaPrivateKey);

                publicKey = rsaPublicKey;

                bRet = true;
            }
            catch { }

            return bRet;
        }

        /// <summary>
        /// Generate a public key and a private key for encryption with the public key
        /// </summary>
        public bool GenerateKeysForEncryptionWithPublicKey(out string privateKey, out string publicKey)
        {
            // Any failure is swallowed, and the out values stay empty while the method returns
            // false.
            privateKey = String.Empty;
            publicKey = String.Empty;

            bool bRet = false;

            try
            {
                string rsaPrivateKey = m_rsaKey.ToXmlString(true);
                publicKey = m_rsaKey.ToXmlString(false);

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(rsaPrivateKey);

                XmlNode xNode = doc.SelectSingleNode("/RSAKeyValue/Modulus");
                var sModulus = string.Empty;
                if (xNode != null)
                {
                    // OuterXml keeps the element tags, so the result nests a Modulus element
                    // inside another Modulus element. A missing node leaves the value empty.
                    sModulus = xNode.OuterXml;
                }

                xNode = doc.SelectSingleNode("/RSAKeyValue/Exponent");
                var sExponent = string.Empty;
                if (xNode != null)
                {
                    sExponent = xNode.OuterXml;
                }

                // Contains only the modulus and public exponent, so this "private" key holds no
                // private parameters.
                privateKey = string.Format("<RSAString><Modulus>{0}</Modulus><Exponent>{1}</Exponent></RSAString>", sModulus, sExponent);

                bRet = true;
            }
            catch { }

            return bRet;
        }

        /// <summary>
        /// Generate a public key and a private key for RSA encrypted key pair
        /// </summary>
        public bool GenerateKeys(out string privateKey, out string publicKey)
        {
            privateKey = String.Empty;
            publicKey  = String.Empty;

            bool bRet  = false;
            try
            {
                privateKey = m_rsaKey.ToXmlString(true);
                publicKey  = m_rsaKey.ToXmlString(false);
                bRet       = true;
            }
            catch 
            {
            }
            return bRet;
        }
#endregion 

#region Sign\Validate XML Fragment
        /// <summary>
        /// Appends an enveloped signature as the last child of the root element. A null or
        /// malformed fragment throws.
        /// </summary>
        public string SignXml(string xmlFragment, bool writeBOM, ESignatureAlgorithm signatureAlgorithm)
        {
            var doc = new XmlDocument();

            // Load the XML fragment into the XmlDocument object.
            MemoryStream stm = new MemoryStream(Encoding.UTF8.GetBytes(xmlFragment));
            stm.Flush();

            // Set the position to the beginning of the stream.
            stm.Position = 0;
            doc.Load(stm);

            // Create a signed XML object and get its signature element.
            XmlElement root = Create(doc, signatureAlgorithm).GetXml();

            // Append the element to the XML document.
            doc.DocumentElement.AppendChild(doc.ImportNode(root, true));

            MemoryStream output = new MemoryStream();
            Encoding enc = 
                new UTF8Encoding(
                writeBOM);

            // Formatting.None keeps whitespace unchanged after signing, because added indentation
            // would alter the signed content.
            var xtw = new XmlTextWriter(
                output, 
                enc);

            xtw.Formatting = 
                Formatting.None;
            doc.Save(xtw);

            byte[] fileData = output.ToArray();

            // When writeBOM is true, decoding the bytes keeps the BOM as a leading U+FEFF
            // character in the returned string.
            return Encoding.UTF8.GetString(fileData);
        }

        /// <summary>
        /// Verifies the signature of an XML file against an asymmetric 
        /// algorithm and returns the result.
        /// </summary>
        public bool VerifyXml(string xmlFragment)
        {
            // Create a new XML document.
            var doc = new XmlDocument();

            // Load the passed XML.
            doc.LoadXml(xmlFragment);

            // Create a new SignedXml object and pass it
            // the XML document class.
            SignedXml signedXml = new SignedXml(doc);

            // Find the "Signature" node and create a new
            // XmlNodeList object.
            XmlNodeList nodeList = 
                doc.GetElementsByTagName(StringTable.GetResourceString(121825));

            // Exactly one Signature element must exist, and either none or more than one throws
            // instead of returning false.
            if (nodeList.Count <= 0)
            {
                throw new CryptographicException(StringTable.GetResourceString(122362));
            }
            if (nodeList.Count >= 2)
            {
                throw new CryptographicException(StringTable.GetResourceString(121918));
            }

            // Load the Signature node.
            signedXml.LoadXml((XmlElement)nodeList[0]);

            // Check the signature and return the result.
            return signedXml.CheckSignature(m_rsaKey);
        }

#endregion

#region Very low level save/load and Encrypt/Decrypt functionality
        private SignedXml Create(XmlDocument signedXmlDoc, ESignatureAlgorithm signatureAlgorithm)
        {
            SignedXml signedXml = new SignedXml(signedXmlDoc);

            if (signatureAlgorithm == ESignatureAlgorithm.Sha256)
            {
                // Registers the RSA-SHA256 signature description with CryptoConfig on every
                // SHA-256 signing call.
                CryptoConfig.AddAlgorithm(typeof(RsaPkCs1Sha256SignatureDescription), "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256");
                signedXml.SignedInfo.CanonicalizationMethod = StringTable.GetResourceString(122034);
                signedXml.SignedInfo.SignatureMethod = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";
            }
            else
            {
                signedXml.SignedInfo.CanonicalizationMethod = StringTable.GetResourceString(116349);
                signedXml.SignedInfo.SignatureMethod = StringTable.GetResourceString(127950);
            }

            signedXml.AddReference(GetSignatureReference(signatureAlgorithm));

            // Signing uses the CNG key, while VerifyXml checks against the CSP key.
            signedXml.SigningKey = m_rsaKeyCng;

            // Compute a signature.
            signedXml.ComputeSignature();

            return signedXml;
        }

        private static Reference GetSignatureReference(ESignatureAlgorithm signatureAlgorithm)
        {
            Reference reference = new Reference();
            // An empty Uri refers to the whole document, and the enveloped transform leaves the
            // Signature element out of the digest.
            reference.Uri               = "";

            // Add an enveloped transformation to the reference.
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());

            if (signatureAlgorithm == ESignatureAlgorithm.Sha256)
            {
                reference.AddTransform(new XmlDsigExcC14NTransform());
                reference.DigestMethod  = "http://www.w3.org/2001/04/xmlenc#sha256";
            }
            else
            {
                reference.DigestMethod  = SignedXml.XmlDsigSHA1Url;
            }

            return reference;
        }
#endregion
    }
}
