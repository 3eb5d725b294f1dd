/*
 * Wraps an RSA key pair for encrypting short strings and for signing and verifying XML with
 * enveloped XML-DSig signatures using SHA-1 or SHA-256. The constructor creates a fresh key of the
 * requested size, and the PublicKey and PrivateKey setters replace it with XML-serialized keys.
 * The Generate methods export whichever key is loaded at the time of the call. SignXml and
 * VerifyXml both use the same provider key, so a verifier only needs the public half set through
 * PublicKey. Dispose releases both key objects.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.ComponentModel;
using System.Xml;
using System.Security.Cryptography.Xml;
using System.IO;

namespace PelreBex
{
    public class IsRSACrypt : IDisposable
    {
        #region RSA encryptions

        /// <summary>
        /// The values 1 and 2 select the digest and signature URIs in SignDocument and
        /// GenerateReference; any value other than Sha256 falls back to SHA-1.
        /// </summary>
        public enum ESignatureAlgorithm
        {
            [Description("SHA1 Signature")]
            Sha1 = 1,
            [Description("SHA256 Signature")]
            Sha256 = 2
        };

        public string PublicKey
        {
            set
            {
                // Storing the XML string is what tells Encrypt that a key was supplied;
                // FromXmlString replaces whatever key the provider held, including the one
                // generated by the constructor.
                publicKeyXml = value;
                rsaProvider.FromXmlString(value);
                rsaCng.FromXmlString(value);
            }
        }

        public string PrivateKey
        {
            set
            {
                privateKeyXml = value;
                rsaProvider.FromXmlString(value);
                rsaCng.FromXmlString(value);
            }
        }

        /// <summary>
        /// Encodes the text as UTF-8, encrypts it with the provider's current public key and
        /// returns Base64. RSA limits the input per call: a 1024-bit key takes 117 bytes with
        /// PKCS#1 v1.5 padding or 86 bytes with OAEP, and longer input throws a
        /// CryptographicException.
        /// </summary>
        public string Encrypt(string text, bool useOAEPPadding)
        {
            // Only the stored strings are checked, so a key set through either property is kept;
            // otherwise the built-in default public key replaces the constructor's generated key.
            if (string.IsNullOrEmpty(publicKeyXml) && string.IsNullOrEmpty(privateKeyXml))
            {
                PublicKey = defaultPublicKey;
            }
            UTF8Encoding ByteConverter = new UTF8Encoding();
            byte[] dataToEncrypt = ByteConverter.GetBytes(text);
            return Convert.ToBase64String(rsaProvider.Encrypt(dataToEncrypt, useOAEPPadding));
        }
        /// <summary>
        /// The catch block swallows every exception, so any failure while exporting or formatting
        /// returns false with both outputs left empty.
        /// </summary>
        public bool GenerateKeysForEncryptionWithPrivateKey(out string privateKey, out string publicKey)
        {
            string pubKey = null;
            bool success = false;
            privateKey = string.Empty;
            publicKey = string.Empty;
            try
            {
                string pRK = rsaProvider.ToXmlString(true);
                pubKey = rsaProvider.ToXmlString(false);
                privateKey = string.Format(@"<RSAKeyValue><Modulus>{0}</Modulus><Exponent>{1}</Exponent></RSAKeyValue>", pRK);
                publicKey = pubKey;
                success = true;
            }
            catch
            {
            }
            return success;
        }

        /// <summary>
        /// Builds the privateKey output from the Modulus and Exponent elements of the full export,
        /// so it holds the modulus with the public exponent only; publicKey is the standard public
        /// export. A missing element leaves an empty value in its place.
        /// </summary>
        public bool GenerateKeysForEncryptionWithPublicKey(out string privateKey, out string publicKey)
        {
            bool success = false;
            privateKey = string.Empty;
            publicKey = string.Empty;
            try
            {
                string fullkey = rsaProvider.ToXmlString(true); // Generate the Key
                publicKey = rsaProvider.ToXmlString(false);
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(fullkey);
                XmlNode elem = doc.SelectSingleNode("/RSAKeyValue/Exponent");
                string key01 = string.Empty;
                if (elem != null)
                {
                    key01 = elem.InnerXml;
                }
                elem = doc.SelectSingleNode("/RSAKeyValue/Modulus");
                string key02 = string.Empty;
                if (elem != null)
                {
                    key02 = elem.InnerXml;
                }
                privateKey = String.Format(@"<RSAKeyValue><Modulus>{0}</Modulus><Exponent>{1}</Exponent></RSAKeyValue>", key02, key01);
                success = true;
            }
            catch
            {
            }
            return success;
        }

        /// <summary>
        /// Exports the current key pair as XML. ToXmlString(true) throws when only a public key is
        /// loaded, in which case the method returns false and both outputs stay empty.
        /// </summary>
        public bool GenerateKeys(out string privateKey, out string publicKey)
        {
            bool success = false;
            privateKey = string.Empty;
            publicKey = string.Empty;
            try
            {
                privateKey = rsaProvider.ToXmlString(true);
                publicKey = rsaProvider.ToXmlString(false);
                success = true;
            }
            catch
            {
            }
            return success;
        }

        /// <summary>
        /// Parses the fragment, computes a signature over the whole document, appends the Signature
        /// element as the last child of the root, and serializes the result.
        /// </summary>
        public string SignXml(string xmlFragment, bool writeBOM,
            ESignatureAlgorithm signatureAlgorithm)
        {
            // Create the encoded signed XML file
            XmlDocument doc = new XmlDocument();
            MemoryStream memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(xmlFragment));
            memoryStream.Flush();
            memoryStream.Position = 0;
            // Load the memory stream into the document object
            doc.Load(memoryStream);
            // Sign the XML fragment in the String
            XmlElement signature = SignDocument(doc, signatureAlgorithm).GetXml();
            // Import the signature node into doc
            doc.DocumentElement.AppendChild(doc.ImportNode(signature, true));
            MemoryStream ms = new MemoryStream();
            // Setup the encoding parameters
            Encoding UTF8Encoder = new UTF8Encoding(writeBOM);
            // Write the signed document in UTF8
            XmlTextWriter writer = new XmlTextWriter(ms, UTF8Encoder);
            // No indentation is added, so the text that was digested stays unchanged and the
            // signature still verifies.
            writer.Formatting = System.Xml.Formatting.None;
            doc.Save(writer);
            // When writeBOM is true the three BOM bytes lead the buffer, and
            // Encoding.UTF8.GetString turns them into a leading U+FEFF character in the returned
            // string.
            byte[] encodedBytes = ms.ToArray();
            // Return result
            return Encoding.UTF8.GetString(encodedBytes);
        }

        /// <summary>
        /// Requires exactly one element named Signature anywhere in the document and throws
        /// otherwise. It then checks that element against the provider's current key, where a
        /// public key alone is enough. Returns false when the content or the signature does not
        /// match.
        /// </summary>
        public bool VerifyXml(string xmlFragment)
        {
            // Create a new XML document.
            XmlDocument doc = new XmlDocument();
            // Load the passed XML fragment.
            doc.LoadXml(xmlFragment);
            var signedXml = new SignedXml(doc);
            XmlNodeList nodeList = doc.GetElementsByTagName("Signature");
            if (nodeList.Count <= 0)
            {
                throw new CryptographicException("Verification Failed. No Signature was found in the document.");
            }
            if (nodeList.Count >= 2)
            {
                throw new CryptographicException("Verification failed. More that one signature was found for the document.");
            }
            signedXml.LoadXml((XmlElement)nodeList[0]); // load the first <signature> node.
            return signedXml.CheckSignature(rsaProvider);
        }

        // Sign an XML file.
        // This document cannot be verified unless the verifying 
        // code has the key that was used to sign the xml.
        private SignedXml SignDocument(XmlDocument doc, ESignatureAlgorithm signatureAlgorithm)
        {
            SignedXml signedXml = new SignedXml(doc);
            if (signatureAlgorithm == ESignatureAlgorithm.Sha256)
            {
                // Registers the signature-description class under the RSA-SHA256 URI so SignedXml
                // can resolve that method; this runs on every SHA-256 signing call.
                CryptoConfig.AddAlgorithm(typeof(RsaPkCs1Sha256SignatureDescription),
                    "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256");
                signedXml.SignedInfo.CanonicalizationMethod = "http://www.w3.org/2001/10/xml-exc-c14n#";
                signedXml.SignedInfo.SignatureMethod = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";
            }
            else
            {
                signedXml.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigExcC14NTransformUrl;
                signedXml.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA1Url;
            }
            // Add the reference to the SignedXml document.
            signedXml.AddReference(GenerateReference(signatureAlgorithm));
            // Set the signing key
            signedXml.SigningKey = rsaProvider;
            // Compute the signature.
            signedXml.ComputeSignature();
            return signedXml;
        }

        private static Reference GenerateReference(ESignatureAlgorithm signatureAlgorithm)
        {
            // An empty Uri makes the reference cover the whole document that contains the
            // signature.
            Reference reference = new Reference();
            // Base all signatures in this XML file
            reference.Uri = "";
            //Create a reference to be able to sign the embedded XML file
            //using its Signature element
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            // The enveloped transform drops the Signature element before digesting, which is why
            // SignXml can append it to the root afterward without changing the digest. SHA-256
            // adds exclusive canonicalization and a SHA-256 digest, while SHA-1 uses only the
            // enveloped transform.
            if (signatureAlgorithm == ESignatureAlgorithm.Sha256)
            {
                // Add canonicalized form of the document.
                reference.AddTransform(new XmlDsigExcC14NTransform());
                reference.DigestMethod = "http://www.w3.org/2001/04/xmlenc#sha256";
            }
            else
            {
                reference.DigestMethod = SignedXml.XmlDsigSHA1Url;
            }
            // Now return the finished reference element
            return reference;
        }
        #endregion

       

        /// <summary>
        /// Estimates key size from the length of an XML key string: null or empty gives 1024, 3000
        /// or more characters gives 4096, more than 1500 gives 2048, and anything else gives 1024.
        /// For example, a 2000-character string returns 2048, and a string of exactly 1500
        /// characters returns 1024.
        /// </summary>
        public static int GetBitStrengthFromPrivateKey(string prk)
        {

            if (string.IsNullOrEmpty(prk))
            {
                return 1024;
            }
            if (prk.Length >= 3000)
            {
                return 4096;
            }
            if (prk.Length > 1500)
            {
                return 2048;
            }
            return 1024;  // minimum bit
        }
        private string publicKeyXml = string.Empty;
        private string privateKeyXml = string.Empty;
        private int keyBitStrength = 1024;
        private const int ProviderRsaFull = 1;
        private const string EmptyValue = "";
        /// <summary>
        /// Loaded by Encrypt when neither key property has been set.
        /// </summary>
        private string defaultPublicKey = "<RSAKeyValue><Modulus>YOUR_DEFAULT_PUBLIC_KEY_MODULUS</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";


        #region RSA
        private RSACryptoServiceProvider rsaProvider;
        private RSACng rsaCng;
        /// <summary>
        /// Creates a new key pair of bitStrength bits in the machine key store, in the named
        /// container when a name is given. A separate RSACng key of the same size is also created
        /// and stays distinct until a key property is set.
        /// </summary>
        public IsRSACrypt(string containerName, int bitStrength)
        {
            keyBitStrength = bitStrength;
            CspParameters cspParameters = new CspParameters(ProviderRsaFull);
            // CspParameters.ProviderType: 1 = PROV_RSA_FULL, 12 = PROV_RSA_AES
            if (string.IsNullOrEmpty(containerName) == false)
            {
                cspParameters.KeyContainerName = containerName;
            }
            cspParameters.Flags = CspProviderFlags.UseMachineKeyStore;
            rsaProvider = new RSACryptoServiceProvider(bitStrength, cspParameters);
            rsaCng = new RSACng(bitStrength);
            // With persistence off, the key is not left in the container once the provider is
            // disposed.
            rsaProvider.PersistKeyInCsp = false;
        }

        /// <summary>
        /// Turns persistence off again right before disposal so the container key is not kept, then
        /// releases both key objects; a null field is skipped.
        /// </summary>
        public void Dispose()
        {
            if (rsaProvider != null)
            {
                rsaProvider.PersistKeyInCsp = false;
                rsaProvider.Dispose();
            }
            if (rsaCng != null)
            {
                rsaCng.Dispose();
            }
        }
        #endregion
    }
}
