using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Security.Cryptography.Xml;

using QlmLicenseLib;
using QlmUtils;


namespace PelreBex
{
    /// <summary>
    /// Utilities for dealing with RSA Key Pairs, Signing and Verifying and RSA encryption
    /// </summary>
    /// <remarks>
    /// <para>
    /// It includes methods for generating public and private RSA keys, exporting keys, 
    /// signing and verifying using XML Signatures and RSA based encryption
    /// </para>
    /// </remarks>
    public class IsRSACrypt : IDisposable
    {
        /// <summary>
        /// Signature algorithm type
        /// </summary>
        public enum ESignatureAlgorithm
        {
            [Description("SHA1 Signature")]
            Sha1 = 1,
            [Description("SHA256 Signature")]
            Sha256
        }



        /// <summary>
        /// Determines the number of bits that were used to create the private key provided
        /// </summary>
        /// <param name="prk">A Private Encryption Key</param>
        /// <returns>The number of bits in the private key</returns>
        public static int GetBitStrengthFromPrivateKey(string prk)
        {
            if (string.IsNullOrEmpty(prk))
            {
                return BlobArrayReader.GetInt32(1120);
            }

            if (prk.Length >= BlobArrayReader.GetInt32(790))
                return BlobArrayReader.GetInt32(1125);

            if (prk.Length > BlobArrayReader.GetInt32(987))
                return BlobArrayReader.GetInt32(1184);

            return BlobArrayReader.GetInt32(1120);
        }


        #region Class Fields
        //Public and Private Keys in xml string format

        private string _publicKeyXmlString = String.Empty;
        private string _privateKeyXmlString = String.Empty;
        //store the length in bits of the key pair
        private int _bitStrength = BlobArrayReader.GetInt32(1120);

        const int _publicKeyBase64Exponent = 1;

        //The friendly name for this instance of the service provider
        const string _rsaContainerName = "";

        private string _privateCspPublicKey = ResourceStrings.GetString(405570);


        //service providers
        private RSACryptoServiceProvider _rsaKeyPairCsp;
        private RSACng _rsaKeyPairCng;
        #endregion



        #region Constructors
        /// <summary>
        /// Creates an instance of IsRSACrypt. It will generate a key pair of the given size.
        /// </summary>
        public IsRSACrypt(string containerName, int bitStrength)
        {
            _bitStrength = bitStrength;
            CspParameters csp = new CspParameters(1);

            if (!string.IsNullOrEmpty(containerName))
            {
                csp.KeyContainerName = containerName;
            }

            csp.Flags = CspProviderFlags.UseMachineKeyStore;

            //get a cryptographic service provider and specify the bit size
            _rsaKeyPairCsp = new RSACryptoServiceProvider(bitStrength, csp);
            _rsaKeyPairCng = new RSACng(bitStrength);
            _rsaKeyPairCng.ImportParameters(_rsaKeyPairCsp.ExportParameters(true));

            //specify that the key is not to be persisted in the csp
            _rsaKeyPairCsp.PersistKeyInCsp = false;
        }



        public void Dispose()
        {
            if (_rsaKeyPairCsp != null)
            {
                _rsaKeyPairCsp.PersistKeyInCsp = false;
                _rsaKeyPairCsp.Dispose();
            }
            if (_rsaKeyPairCng != null)
            {
                _rsaKeyPairCng.Dispose();
            }
        }


        #endregion




        #region Exporting and Importing Keys

        /// <summary>
        /// Set the public key in xml string format
        /// </summary>
        public string PublicKey
        {
            set
            {
                _publicKeyXmlString = value;
                //set the xml version of the key
                _rsaKeyPairCsp.FromXmlString(_publicKeyXmlString);
                _rsaKeyPairCng.FromXmlString(_publicKeyXmlString);
            }
        }


        /// <summary>
        /// Set the private key in xml string format
        /// </summary>
        public string PrivateKey
        {
            set
            {
                _privateKeyXmlString = value;
                _rsaKeyPairCsp.FromXmlString(_privateKeyXmlString);
                _rsaKeyPairCng.FromXmlString(_privateKeyXmlString);
            }
        }

        #endregion





        #region Encryption and Decryption with RSA

        /// <summary>
        /// Encrypts a piece of text using the RSA algorithm
        /// </summary>
        /// <param name="text">The string to encrypt</param>
        /// <param name="useOAEPPadding">Specifies whether to use OAEP padding</param>
        /// <returns>The encrypted data</returns>
        public string Encrypt(string text, bool useOAEPPadding)
        {
            //use the default public key if no public or private key was set
            if (string.IsNullOrEmpty(_publicKeyXmlString) && string.IsNullOrEmpty(_privateKeyXmlString))
            {
                PublicKey = _privateCspPublicKey;
            }

            //convert the string into an array of bytes
            byte[] plainBytes = new UTF8Encoding().GetBytes(text);

            //encrypt the array of bytes with the key pair's csp module
            return Convert.ToBase64String(_rsaKeyPairCsp.Encrypt(plainBytes, useOAEPPadding));
        }
        #endregion

        /// <summary>
        /// Generates a public and private key for encryption
        /// </summary>
        /// <param name="privateKey">The private key component</param>
        /// <param name="publicKey">The public key component</param>
        /// <returns>True if the generation process is successful</returns>
        public bool GenerateKeysForEncryptionWithPrivateKey(out string privateKey, out string publicKey)
        {
            bool retVal = false;
            privateKey = String.Empty;
            publicKey = String.Empty;

            try
            {
                //return the key in Xml format (includes both the private and public keys)
                string tmpKeys = _rsaKeyPairCsp.ToXmlString(true);

                //create a temporary document in memory to check for public key
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(tmpKeys);
                XmlNode node = doc.SelectSingleNode("/RSAKeyValue/Modulus");
                string modulus = string.Empty;
                if (node != null)
                {
                    modulus = node.InnerXml;
                }

                //get the private key
                privateKey = string.Format("<BrokenKey><Key>{0}</Key></BrokenKey>", tmpKeys);

                //to get the public key in xml format (contains only the public key)
                publicKey = _rsaKeyPairCsp.ToXmlString(false);
                retVal = true;
            }
            catch { }
            return retVal;
        }
        /// <summary>
        /// Generates a public and private key for encryption and signing
        /// </summary>
        /// <param name="privateKey">The private key component</param>
        /// <param name="publicKey">The public key component</param>
        /// <returns>True if the generation process is successful</returns>
        public bool GenerateKeysForEncryptionWithPublicKey(out string privateKey, out string publicKey)
        {
            bool retVal = false;
            privateKey = String.Empty;
            publicKey = String.Empty;

            try
            {
                //return the key in Xml format (includes both the private and public keys)
                string keys = _rsaKeyPairCsp.ToXmlString(true);
                //return the key in Xml format (includes only the public key)
                publicKey = _rsaKeyPairCsp.ToXmlString(false);

                //get the modulus and exponent (in the Base64String format) from the private key
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(keys);

                string encodedNNode = string.Empty;
                XmlNode node = doc.SelectSingleNode("/RSAKeyValue/Modulus");
                if (node != null)
                {
                    encodedNNode = node.InnerXml;
                }

                string encodedPNode = string.Empty;
                node = doc.SelectSingleNode("/RSAKeyValue/Exponent");
                if (node != null)
                {
                    encodedPNode = node.InnerXml;
                }

                //get the private key in a similar format
                privateKey = string.Format("<hackkey><Modulus>{0}</Modulus><Exponent>{1}</Exponent></hackkey>", encodedNNode, encodedPNode);
                retVal = true;
            }
            catch { }
            return retVal;
        }
        /// <summary>
        /// Create a public and private key. The exported keys are: 
        /// RSAKeyPair - the xml format used for importing private keys
        /// publicKey - the xml public key part
        /// </summary>
        /// <param name="privateKey">The private key component</param>
        /// <param name="publicKey">The public key component</param>
        /// <returns>True if the generation process is successful</returns>
        public bool GenerateKeys(out string privateKey, out string publicKey)
        {
            bool retVal = false;
            privateKey = String.Empty;
            publicKey = String.Empty;

            try
            {
                //(1) return the key in Xml format (includes both the private and public keys)
                //this is the format used for importing private keys
                privateKey = _rsaKeyPairCsp.ToXmlString(true);

                //(2) return the key in Xml format (includes only the public key)
                publicKey = _rsaKeyPairCsp.ToXmlString(false);
                retVal = true;
            }
            catch { }
            return retVal;
        }





        #region Signing and Verifying Data

        /// <summary>
        /// <para>
        /// Uses an XML digital signature to sign the passed-in Xml fragment 
        /// </para>
        /// </summary>
        /// <param name="xmlFragment">The xml fragment to sign</param>
        /// <param name="writeBOM">Whether or not to write a Byte Ordering Mark into the final UTF8 byte array.</param>
        /// <param name="signatureAlgorithm">The Signature algorithm to use. Choose between Sha1 and Sha256</param>
        /// <returns>a string with a signed xml block embedded</returns>
        public string SignXml(string xmlFragment, bool writeBOM, ESignatureAlgorithm signatureAlgorithm)
        {
            XmlDocument Doc = new XmlDocument();
            Stream fs = new MemoryStream(Encoding.UTF8.GetBytes(xmlFragment));
            fs.Flush();

            //Reset the memory stream position
            fs.Position = 0;

            //get the xml fragment passed to this method
            Doc.Load(fs);

            //Sign the Xml document with the entire key pair set
            XmlElement _xmlDigitalSignature = CreateXmlDigitalSignature(Doc, signatureAlgorithm).GetXml();

            //append all XML signature information to the initial Xml fragment (top-level node)
            Doc.DocumentElement.AppendChild(Doc.ImportNode(_xmlDigitalSignature, true));

            MemoryStream output = new MemoryStream();

            //use a UTF8 encoding with or without a Byte Order Mark
            UTF8Encoding enc = new UTF8Encoding(writeBOM);
            //XmlTextWriter converts encodings
            XmlTextWriter XTWOut = new XmlTextWriter(output, enc);

            XTWOut.Formatting = Formatting.None; //No indentation
            Doc.Save(XTWOut);
            byte[] xmlFileAsBytes = output.ToArray();
            return System.Text.Encoding.UTF8.GetString(xmlFileAsBytes);
        }

        /// <summary>
        /// <para>
        /// Verifies the enclosed XML Fragment of a XML digital signature 
        /// or throws an exception if no single signature is found.
        /// </para>
        /// </summary>
        /// <param name="xmlFragment">The xml with the digital signature</param>
        /// <returns>
        /// <para>
        /// true: if the signature is verified
        /// </para>
        /// </returns>
        public bool VerifyXml(string xmlFragment)
        {
            //new xml document
            XmlDocument Doc = new XmlDocument();
            Doc.LoadXml(xmlFragment);

            //new signed xml document
            SignedXml signedXml = new SignedXml(Doc);

            //get all signed xml nodes
            XmlNodeList nodeList = Doc.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
            if (nodeList.Count <= 0)
            {
                throw new CryptographicException("Verification failed: No Signature was found in the document");
            }
            if (nodeList.Count >= 2)
            {
                throw new CryptographicException("Verification failed: More that one signature was found for the document");
            }


            //load the document nodes into the sign xml document
            signedXml.LoadXml((XmlElement)nodeList[0]);

            //verify the signature with the key
            return signedXml.CheckSignature(_rsaKeyPairCsp);
        }
        #endregion

        private SignedXml CreateXmlDigitalSignature(XmlDocument doc, ESignatureAlgorithm signatureAlgorithm) {
            SignedXml signedXml = new SignedXml(doc);

            // Select canonicalization (or c14n) method:
            if (signatureAlgorithm == ESignatureAlgorithm.Sha256)
            {
                //SHA-256 signature needs to be declared before SignedXml.ComputeSignature:
                CryptoConfig.AddAlgorithm(typeof(RsaPkCs1Sha256SignatureDescription),
                    "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256");
                signedXml.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigExcC14NTransformUrl;
                signedXml.SignedInfo.SignatureMethod = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";
            }
            else {
                signedXml.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigExcC14NTransformUrl;
                signedXml.SignedInfo.SignatureMethod = "http://www.w3.org/2000/09/xmldsig#rsa-sha1";
            }

            signedXml.AddReference(GetReference(signatureAlgorithm));
            signedXml.SigningKey = _rsaKeyPairCng;
            signedXml.ComputeSignature();

            return(signedXml);
        }

        private static Reference GetReference(ESignatureAlgorithm signatureAlgorithm) {
            // Create a reference to be signed
            Reference reference = new Reference();
            reference.Uri = "";

            // add an enveloped transformation to the reference
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());

            if (signatureAlgorithm == ESignatureAlgorithm.Sha256)
            {
                reference.AddTransform(new XmlDsigExcC14NTransform());
                reference.DigestMethod = "http://www.w3.org/2001/04/xmlenc#sha256";
            }
            else
            {
                reference.DigestMethod = SignedXml.XmlDsigSHA1Url;
            }

            return reference;
        }
    }


    /// <summary>
    /// Provides custom implementation of the StringWriter class using
    /// the UTF8 Encoding
    /// </summary>
    public class StringWriterUtf8 : StringWriter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sb">StringBuilder</param>
        public StringWriterUtf8(StringBuilder sb)
            : base(sb)  {
        }

        /// <summary>
        /// Overrides the base Encoding with UTF8
        /// </summary>
        public override Encoding Encoding
        {
            get
            {
                return Encoding.UTF8;
            }
        }
    }
}
